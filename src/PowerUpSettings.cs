using System;

[Serializable]
public class PowerUpSettings {
	// Seconds a collected power-up stays active.
	public float duration = 10f;
}
