/*
 * Sets the player's fall-speed accelerator to its maximum strength on run.
 */
using UnityEngine;

public class Trigger_IncreaseFallSpeed : MonoBehaviour {
	

	public void run(){
		SingletonObject<ManagesPlayer>.getInstance().playerFallSpeedAccelerator.actualStrength = 
			SingletonObject<ManagesPlayer>.getInstance().playerFallSpeedAccelerator.maximumStrength;
	}

}
