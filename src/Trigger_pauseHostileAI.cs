using UnityEngine;

// this script is used to freeze hostile AI
public class Trigger_pauseHostileAI : MonoBehaviour {
	
	// disable hostile AI
	public void run() {
		// Turns off hostile AI while inside the trigger and restores it on leave.
		SingletonObject<ManagesGame>.getInstance().noHostileAI = true;
	}
	
	// reset hostile AI
	public void leave() {
		SingletonObject<ManagesGame>.getInstance().noHostileAI = false;
	}
}
