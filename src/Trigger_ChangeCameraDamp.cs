/*
 * Temporarily changes the spring and damper of the camera's movement joint. run saves the current
 * initial values, applies the new ones and copies them onto the live SpringJoint. The originals
 * come back after resetTime seconds through a coroutine or, when resetTime is zero, on leave.
 * wasActivated keeps repeated runs from overwriting the saved originals.
 */
using UnityEngine;
using System.Collections;

public class Trigger_ChangeCameraDamp : MonoBehaviour {

	CanMove cameraMoveScript;
	
	public bool changesDamp;
	public float newCameraDamp;
	
	public bool changesSpring;
	public float newCameraSpring;
		
	public float resetTime;
	float originalDamp;
	float originalSpring;
	bool wasActivated;
	public void run(){
		if(!wasActivated){
			if(!cameraMoveScript){
				cameraMoveScript = SingletonObject<ManagesCamera>.getInstance().cameraMove;
			}
			// Both originals are saved even when only one value changes, since both are restored
			// later.
			originalDamp = cameraMoveScript.initialDamper;
			if(changesDamp){
				cameraMoveScript.initialDamper = newCameraDamp;
			}
			originalSpring = cameraMoveScript.initialSpring;
			if(changesSpring){
				cameraMoveScript.initialSpring = newCameraSpring;
			}
			updateJoint();
			if(resetTime > 0){
				StartCoroutine(reset());
			}
			wasActivated = true;
		}
	}

	public void leave(){
		if(wasActivated){
			// With a positive resetTime the coroutine does the restore, so leave only clears the
			// flag.
			if(resetTime == 0){
				if(!cameraMoveScript){
					cameraMoveScript = SingletonObject<ManagesCamera>.getInstance().cameraMove;
				}
				cameraMoveScript.initialDamper = originalDamp;
				cameraMoveScript.initialSpring = originalSpring;
				updateJoint();
			}
			wasActivated = false;
		}
	}
	
	IEnumerator reset() {
		yield return new WaitForSeconds(resetTime);
		if(!cameraMoveScript){
			cameraMoveScript = SingletonObject<ManagesCamera>.getInstance().cameraMove;
		}
		cameraMoveScript.initialDamper = originalDamp;
		cameraMoveScript.initialSpring = originalSpring;
		updateJoint();
	}

	/// <summary>
	/// The mover's joint took the initial values when CanMove created it, so the live joint gets
	/// them too.
	/// </summary>
	void updateJoint(){
		SpringJoint joint = cameraMoveScript.controllerSettings.mover.GetComponent<SpringJoint>();
		joint.damper = cameraMoveScript.initialDamper;
		joint.spring = cameraMoveScript.initialSpring;
	}
}
