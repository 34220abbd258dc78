/*
This script is used to toggle the lock for the self destruct sequence.
*/
using UnityEngine;

public class Trigger_disableSelfDestruct : MonoBehaviour {
	
	// the new value
	public bool lockTargetValue;
	
	// set the lock
	public void run()
	{
		// Sets the lock to the given value instead of toggling it.
		SingletonObject<ManagesGame>.getInstance().selfDestructLock = this.lockTargetValue;
	}
}
