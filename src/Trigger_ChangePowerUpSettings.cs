/*
 * Replaces the power-up manager's settings with this component's settings object on run.
 */
using UnityEngine;

public class Trigger_ChangePowerUpSettings : MonoBehaviour {

public PowerUpSettings settings;

	public void run(){
		SingletonObject<ManagesPowerUps>.getInstance().settings = settings;
	}

}
