using UnityEngine;
using System;

/// <summary>
/// Keeps the time left for each power-up. The clock stands still while the menu is open.
/// </summary>
public class ManagesPowerUps : SingletonObject<ManagesPowerUps> {
	public PowerUpSettings settings = new PowerUpSettings();

	float[] timeLeft = new float[Enum.GetValues(typeof(PowerUpTypes)).Length];

	protected override void OnUpdate() {
		if (SingletonObject<ManagesGame>.getInstance().menuIsOpen) return;
		for (int i = 0; i < timeLeft.Length; i++) {
			timeLeft[i] = (timeLeft[i] > Time.deltaTime) ? timeLeft[i] - Time.deltaTime : 0f;
		}
	}

	public bool isPowerUpActive(PowerUpTypes type) {
		return timeLeft[(int)type] > 0f;
	}

	// Starts the power-up, or restarts its time when it is already active.
	public void activatePowerUp(PowerUpTypes type) {
		timeLeft[(int)type] = settings.duration;
	}

	public void reset() {
		Array.Clear(timeLeft, 0, timeLeft.Length);
	}
}
