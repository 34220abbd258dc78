using UnityEngine;
using System;

/// <summary>
/// Touching a collider tagged with a PowerUpTypes name activates that power-up.
/// </summary>
public class CollectsPowerUps : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		if (Enum.IsDefined(typeof(PowerUpTypes), other.tag)) {
			SingletonObject<ManagesPowerUps>.getInstance().activatePowerUp((PowerUpTypes)Enum.Parse(typeof(PowerUpTypes), other.tag));
		}
	}
}
