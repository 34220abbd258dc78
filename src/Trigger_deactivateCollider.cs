/*
 * Enables or disables the first Collider on each target object, following the activate flag, each
 * time run is called.
 */
using UnityEngine;

public class Trigger_deactivateCollider : MonoBehaviour {
	
	public bool activate;
	public GameObject[] target;
		
	public void run() {
		for (int i = 0; i < target.Length; i++) {
			if (activate) {
				target[i].gameObject.GetComponent<Collider>().enabled = true;
			}
			else {
				target[i].gameObject.GetComponent<Collider>().enabled = false;
			}
		}
	}
}
