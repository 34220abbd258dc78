/*
 * Drives a Rigidbody by steering a separate kinematic mover body, which a zero-length spring joint
 * pulls it toward. At Start, CanMove builds the mover and stores it in its
 * MovementControllerSettings. On each physics step it copies the body's pose into those settings,
 * lets the controller chosen by currentController reposition the mover, and can turn the object
 * toward the mover. The serializable settings classes carry each controller's parameters and its
 * state between steps. ControlledByCameraKeys shifts its own transform by analog input.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof (Rigidbody))]
public class CanMove : MonoBehaviour {

	[Header("Controller Settings")]
	public MovementControllerSettings controllerSettings;

	private Rigidbody myBody;


	/// <summary>
	/// The spring and damper values are copied to the joint once, when the mover is created, so
	/// later edits do not reach it.
	/// </summary>
	[Header("Initial Spring Settings")]
	public float initialSpring = 1000;

	public float initialDamper = 500;


	[Header("Turn Settings")]
	public bool turnToMovementDirection = true;
	public float turnSpeed = 5;




	/// <summary>
	/// The mover is a new root GameObject, so this object's transform does not carry it along; the
	/// joint sits on the mover and connects back to this body.
	/// </summary>
	protected void createMover() {
		GameObject currentMover = new GameObject ("_tmp_"+gameObject.name+"_mover");

		controllerSettings.mover = currentMover.AddComponent<Rigidbody> ();
		SpringJoint currentJoint = currentMover.AddComponent<SpringJoint> ();

		setJointConfigs (currentJoint);

		setRigidBodyConfigs (controllerSettings.mover);
	}

	private void setJointConfigs(SpringJoint joint) {
		joint.spring = initialSpring;
		joint.damper = initialDamper;

		joint.connectedBody = GetComponent<Rigidbody> ();
		// A minimum and maximum distance of zero make the spring pull against any gap, drawing the
		// body onto the mover.
		joint.minDistance = 0;
		joint.maxDistance = 0;

		joint.breakForce = Mathf.Infinity;
		joint.breakTorque = Mathf.Infinity;

		joint.enableCollision = false;

		// With automatic anchoring off and both anchors at zero, the spring acts between the two
		// bodies' origins rather than keeping their starting offset.
		joint.autoConfigureConnectedAnchor = false;
		joint.anchor = Vector3.zero;
		joint.connectedAnchor = Vector3.zero;
	}

	private void setRigidBodyConfigs(Rigidbody body) {
		// The mover is kinematic, so only the controllers place it and neither the spring nor
		// gravity moves it.
		body.isKinematic = true;
	}


	/// <summary>
	/// The mover must exist before FixedUpdate reads controllerSettings.mover.
	/// </summary>
	void Start () {
		myBody = GetComponent<Rigidbody> ();
		createMover ();
	}

	void FixedUpdate() {
		
		// While the menu is open, movement pauses for every object except one tagged
		// CameraCarrier.
		if (SingletonObject<ManagesGame>.getInstance().menuIsOpen && this.gameObject.tag != "CameraCarrier") {
			return;
		}

		// The pose is stored before doMovement, so the controller works from this step's position.
		controllerSettings.currentPosition = myBody.position;
		controllerSettings.currentRotation = myBody.rotation;
		
		BaseMovementController.getController(controllerSettings.currentController).doMovement(controllerSettings);
	
		// Turning waits until the mover is more than 0.1 units away, so the object does not spin
		// at its target; the last argument is true only in WALKING mode.
		if (turnToMovementDirection && Vector3.Distance (GetComponent<Rigidbody>().position, controllerSettings.mover.position) > 0.1f) {
			SmoothLookAtTarget.apply (transform, controllerSettings.mover.transform, turnSpeed,(controllerSettings.currentMovementMode == MovementModes.WALKING));
		}

	}
}


/// <summary>
/// The internal fields are filled at runtime and are not serialized, so they stay out of the
/// inspector.
/// </summary>
[System.Serializable]
public class MovementControllerSettings {
	
	public MovementControllers currentController;
	internal Rigidbody mover;

	public MovementModes currentMovementMode = MovementModes.FLYING;


	internal Vector3 currentPosition = Vector3.zero;
	internal Quaternion currentRotation = Quaternion.identity;



	public DirectionMovementSettings directionSettings;
	public PointsMovementSettings pointsSettings;
	public FollowingMovementSettings followingSettings;
	public ScriptedMovementSettings scriptedSettings;
	public ControlledMovementSettings controlledSettings;
	public RandomMovementSettings randomSettings;
}

[System.Serializable]
public class ControlledMovementSettings {
	public Vector3 forwardDirection = Vector3.forward;
	public Vector3 rightDirection = Vector3.right;

	public bool increaseStepWidth = true;
	public float initialStepWidth = 2.0f;
	public float stepWidth = 2.0f;
	public float stepWidthMax = 10f;
	public float stepWidthIncrementionStep = 0.1f;
}

[System.Serializable]
public class DirectionMovementSettings {

	public Vector3 direction;

	public bool enableRandomness;
	public Vector3 randomnessMin = new Vector3(0,0,0);
	public Vector3 randomnessMax = new Vector3(0,0,0);

	public MovementDirectionInterpretation interpretation;

	public bool avoidCollision = true;
}

[System.Serializable]
public class FollowingMovementSettings {
	public Transform toFollow;
	public Transform self;
	public float followDistance = 20f;
	public float stepWidth = 1f;
	public bool zoomOutByPlayerVelocity;
	public bool noSafety;
	[Range(0.1F, 0.9F)]
	public float followSafety = 0.8f;
	public bool preventGoingThroughFloors;

	[Range(-360,360)]
	public float followHorizontalAngle;
	[Range(-360,360)]
	public float followVerticalAngle;
}

[System.Serializable]
public class PointsMovementSettings {
	public Transform[] points;
	public MovementPointsHandling pointHandling;

	public int currentPoint = 0;
	public float toleranceDistance = 1f;

	public bool increasing = true;

	/// <summary>
	/// CIRCULAR wraps from last to first. Otherwise it bounces, so with 3 points: 0,1,2,1,0,1; a
	/// single point stays the current one.
	/// </summary>
	public void nextPoint() {

		if (pointHandling == MovementPointsHandling.CIRCULAR) {
			currentPoint ++;

			if(currentPoint >= points.Length) {
				currentPoint = 0;
			}
		} else if (points.Length > 1) {
			// Direction flips only at the ends: after reaching index 0 or the last index, the next
			// step heads back inward.
			if(currentPoint == 0 && !increasing) {
				increasing = true;
			} else if(currentPoint == points.Length-1 && increasing) {
				increasing = false;
			}

			if(increasing) {
				currentPoint ++;} else {currentPoint --;
			}
		}

	}	

	public Vector3 getCurrentPoint() {
		// An empty array, or an index at or past the end, yields the origin instead of throwing.
		if (points.Length <= currentPoint) {
			return Vector3.zero;
		} else {
			return points[currentPoint].position;
		}
	}

}

[System.Serializable]
public class RandomMovementSettings {
	public Vector3 randomness;

	public Vector3 randomDirection = new Vector3(1,1,1);

	public Vector3 fixedDirection = new Vector3 (0, 0, 0);

	public bool returnHome = true;

	public float maxHomeDistance = 50;

	public float minHomeDistance = 5;

	public Vector3 homeVector ;

	/// <summary>
	/// hasHomeVector records whether setHomeVector was called, because a zero homeVector cannot
	/// show that.
	/// </summary>
	private bool hasHomeVector;

	public float distanceFromHome;

	public bool currentlyReturning;

	public void setHomeVector(Vector3 vector) {
		homeVector = vector;
		hasHomeVector = true;
	}

	public bool homeVectorWasSet() {
		return hasHomeVector;
	}
}

[System.Serializable]
public class ScriptedMovementSettings {
	/// <summary>
	/// The steps form a queue: getActualStep peeks at the first one, nextStep removes it and
	/// addStep appends.
	/// </summary>
	private LinkedList <MovementScriptStep> steps = new LinkedList <MovementScriptStep>();

	internal float currentPause = 0;
	internal float pauseToReach = 0;
	public float toleranceDistance = 0;
	public float pauseBetweenSteps;
	
	public MovementScriptStep getActualStep() {
		if (steps.Count > 0) {
			return steps.First.Value;
		} else {
			return null;
		}
	}

	public void addStep(MovementScriptStep toAdd) {
		steps.AddLast (toAdd);
	}

	/// <summary>
	/// Both pause counters are reset, so a partly waited pause does not carry over to new steps.
	/// </summary>
	public void clearQueue() {
		steps = new LinkedList<MovementScriptStep> ();
		pauseToReach = 0;
		currentPause = 0;
	}

	public void nextStep() {
		if (steps.Count > 0) {
			steps.RemoveFirst ();
		}
	}
}

[System.Serializable]
public class MovementParameterRepresentations {
	public string horizontalSpeed;

	public string verticalSpeed;

	public string angle;

}

[System.Serializable]
public class MovementScriptStep {
	public Transform targetPosition;
	public ScriptStepFinishedAction finishedAction;
	public float pauseAfterStep;
}

public class ControlledByCameraKeys : MonoBehaviour {

	private Vector3 myPosition;
	
	void Start () {
	
	}
	
	void Update () {

		myPosition = transform.position;

		// Moves only along x and y, scaled by deltaTime, so each input value means units per
		// second.
		myPosition.y += SingletonObject<ManagesInput>.getInstance().getInput(InputCases.ANALOG_Y)*Time.deltaTime;
		myPosition.x += SingletonObject<ManagesInput>.getInstance().getInput(InputCases.ANALOG_X)*Time.deltaTime;

		transform.position = myPosition;
	}
}
