/*
 * Puts the camera at a fixed observation point while a trigger is active, then hands it back. run
 * locks first-person view, switches the camera's mover to a single-point controller, can teleport
 * the camera carrier and change the look target, and closes the menu. leave unlocks the view,
 * returns the mover to following, and can set exit angles, teleport the carrier and reset the look
 * target.
 */
using UnityEngine;

public class Trigger_ObservationCamera : MonoBehaviour {

	public Transform observationPoint;
	public bool changesCameraObservationTarget;
	public Transform newCameraTarget;
	bool wasActivated;
	Transform originalTarget;

	public bool forceResetOnPlayer;
	public bool forceCameraExitRotation;
	public float horizontalAngle;
	public float verticalAngle;
	public bool teleportOnLeave;
	
	public bool teleportCamera = true;
	
	public void run(){
		if(!wasActivated){
			SingletonObject<ManagesGame>.getInstance().cameraSettings.lockFirstPerson(true);
			CanMove move = SingletonObject<ManagesCamera>.getInstance().cameraMove;
			move.controllerSettings.currentController = MovementControllers.POINTS;
			// The points list is replaced by observationPoint alone.
			move.controllerSettings.pointsSettings.points = new Transform[]{observationPoint};
			if(teleportCamera){
				SingletonObject<ManagesCamera>.getInstance().carrier.transform.position = observationPoint.position;
			}
			if(changesCameraObservationTarget){
				LookAtTarget look = SingletonObject<ManagesCamera>.getInstance().look;
				originalTarget = look.target;
				look.target = newCameraTarget;
			}

			SingletonObject<ManagesGame>.getInstance().deactivateMenu();
			wasActivated = true;
		}
	}
	
	

	public void leave(){
		if(wasActivated){
			SingletonObject<ManagesGame>.getInstance().cameraSettings.lockFirstPerson(false);
			CanMove move = SingletonObject<ManagesCamera>.getInstance().cameraMove;
			move.controllerSettings.currentController = MovementControllers.FOLLOWING;
			if(forceCameraExitRotation){
				move.controllerSettings.followingSettings.followHorizontalAngle = horizontalAngle;
				move.controllerSettings.followingSettings.followVerticalAngle = verticalAngle;
			}
			// forceResetOnPlayer takes precedence: the look target goes to the player's camera
			// follow point even when the target was changed, and originalTarget is then left
			// unused.
			if(forceResetOnPlayer){
				if(teleportOnLeave){
					SingletonObject<ManagesCamera>.getInstance().carrier.transform.position = SingletonObject<ManagesPlayer>.getInstance().cameraFollow.transform.position;
				}
				LookAtTarget look = SingletonObject<ManagesCamera>.getInstance().look;
				look.target = SingletonObject<ManagesPlayer>.getInstance().cameraFollow.transform;
			} else if(changesCameraObservationTarget){
				SingletonObject<ManagesCamera>.getInstance().look.target = originalTarget;
				if(teleportOnLeave){
					SingletonObject<ManagesCamera>.getInstance().carrier.transform.position = originalTarget.position;
				}
			}
			wasActivated = false;
		}
	}
}
