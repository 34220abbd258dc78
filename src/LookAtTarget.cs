/*
 * Turns its object to face the target once each frame's updates are done, and does nothing while
 * no target is set.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour {
	public Transform target;

	void LateUpdate() {
		if (target != null) {
			transform.LookAt(target);
		}
	}
}
