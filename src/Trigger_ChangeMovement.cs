/*
 * Switches a CanMove object's movement controller and mode while a collider is inside the trigger.
 * run saves only the current controller and mode, loads scripted steps or following settings into
 * the target to match the chosen controller, then switches. leave puts back the saved controller
 * and mode when resetOnLeave is set. wasActivated makes later runs do nothing until leave.
 */
using UnityEngine;

public class Trigger_ChangeMovement : MonoBehaviour {

	bool wasActivated;
	public bool colliderIsTarget;
	public CanMove target;

	MovementControllerSettings originalControllerSettings;
	public MovementControllerSettings controllerSettings;
	public MovementScriptStep[] steps;
	public bool resetOnLeave;
	

	public void run(Collider other){
		// With colliderIsTarget, the entering collider becomes the target, but not while the
		// trigger is still active for an earlier one.
		if(colliderIsTarget && !wasActivated){
			target = other.gameObject.GetComponent<CanMove>();
		}
		
		// The originals are captured only on the first run of an activation, so a second entry
		// cannot overwrite them with this trigger's own settings.
		if(!wasActivated){
			originalControllerSettings = new MovementControllerSettings();
			originalControllerSettings.currentController = target.controllerSettings.currentController;
			originalControllerSettings.currentMovementMode = target.controllerSettings.currentMovementMode;
			if(controllerSettings.currentController == MovementControllers.SCRIPTED){
				foreach(MovementScriptStep step in steps){
					// Steps are handed to addStep on every activation, and leave does not take
					// them back.
					target.controllerSettings.scriptedSettings.addStep(step);
				}
			}
			if(controllerSettings.currentController == MovementControllers.FOLLOWING){
				// Only these five following fields are copied, and leave restores none of them.
				target.controllerSettings.followingSettings.toFollow = controllerSettings.followingSettings.toFollow;
				target.controllerSettings.followingSettings.followSafety = controllerSettings.followingSettings.followSafety;
				target.controllerSettings.followingSettings.followDistance = controllerSettings.followingSettings.followDistance;
				target.controllerSettings.followingSettings.followVerticalAngle = controllerSettings.followingSettings.followVerticalAngle;
				target.controllerSettings.followingSettings.followHorizontalAngle = controllerSettings.followingSettings.followHorizontalAngle;
			}
			target.controllerSettings.currentController = controllerSettings.currentController;
			target.controllerSettings.currentMovementMode = controllerSettings.currentMovementMode;
			wasActivated = true;
		}
	}
	
	/// <summary>
	/// Restores the target that run switched.
	/// </summary>
	public void leave(Collider other){
		if(wasActivated){
			if(resetOnLeave){
				target.controllerSettings.currentController = originalControllerSettings.currentController;
				target.controllerSettings.currentMovementMode = originalControllerSettings.currentMovementMode;
			}
			wasActivated = false;
		}
	}
}
