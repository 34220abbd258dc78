/*
This script is used to reset the Power Ups.
*/
using UnityEngine;

/// <summary>
/// Resets all power-ups through the shared power-up manager.
/// </summary>
public class Trigger_ResetPowerUps : MonoBehaviour {
	
	// resets all Power Ups with default values
	public void run()
	{
		SingletonObject<ManagesPowerUps>.getInstance().reset();
	}
}
