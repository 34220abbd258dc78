/*
 * Each frame copies this transform's heading into the controlled movement settings, with forward
 * flattened onto the horizontal plane.
 */
using UnityEngine;

public class DirectionsToControlledMovement : MonoBehaviour {

	public CanMove toAdjust;
	
	void Update () {
		toAdjust.controllerSettings.controlledSettings.forwardDirection = new Vector3 (transform.forward.x,0,transform.forward.z);
		toAdjust.controllerSettings.controlledSettings.rightDirection = transform.right;

	}
}
