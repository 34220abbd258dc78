/*
 * On start, enables every DestroyAfterTime found on active objects, which starts their countdowns.
 */
using UnityEngine;

public class EnableAllDestroyTimers : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DestroyAfterTime[] timers = FindObjectsOfType(typeof(DestroyAfterTime)) as DestroyAfterTime[];
		foreach (DestroyAfterTime timer in timers) {
			timer.enabled = true;
		}
	}
}
