/*
 * Forces each target trigger to leave, first clearing its doNotLeave setting.
 */
using UnityEngine;

public class Trigger_LeaveTrigger : MonoBehaviour {

	public IsTrigger[] target;

	public void run(){
		for(int i = 0; i < target.Length; i++){
			target [i].settings.doNotLeave = false;
			target [i].leave();
		}
	}
}
