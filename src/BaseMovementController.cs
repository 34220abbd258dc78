/*
 * Keeps one shared instance of each movement controller, keyed by its MovementControllers value. A
 * caller looks a controller up with getController and passes it a MovementControllerSettings.
 * Concrete controllers implement doMovement and can place the mover body with Move.
 */
using UnityEngine;
using System.Collections.Generic;



public abstract class BaseMovementController  {

	private static Dictionary<MovementControllers,BaseMovementController> registeredControllers =
		new Dictionary<MovementControllers, BaseMovementController>();

	static BaseMovementController() {
		registeredControllers.Add(MovementControllers.STATIC,new StaticMovementController());
		registeredControllers.Add(MovementControllers.DIRECTION, new DirectionMovementController());
		registeredControllers.Add(MovementControllers.POINTS, new PointsMovementController());
		registeredControllers.Add(MovementControllers.FOLLOWING, new FollowingMovementController());
		registeredControllers.Add(MovementControllers.CONTROLLED, new ControlledMovementController());
		registeredControllers.Add(MovementControllers.SCRIPTED, new ScriptedMovementController());
		registeredControllers.Add(MovementControllers.RANDOM, new RandomMovementController());
	}
		

	/// <summary>
	/// Returns null for any value that the static constructor did not register.
	/// </summary>
	public static BaseMovementController getController(MovementControllers controller) {
		if (registeredControllers.ContainsKey (controller)) {
			return registeredControllers [controller];
		} else {
			return null;
		}
	}


	/// <summary>
	/// Sets only the mover body's position; the character follows it through the spring joint that
	/// CanMove attaches.
	/// </summary>
	public static void Move(MovementControllerSettings controllerSettings, Vector3 targetPosition) {
		controllerSettings.mover.position = targetPosition;
	}
	
	public abstract void doMovement(MovementControllerSettings controllerSettings);
	

}
