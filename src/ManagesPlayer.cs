using UnityEngine;
using System;

/// <summary>
/// Holds the player's parts. Its start is the level's start: references not set in the inspector
/// are taken from the object tagged Player, then ManagesGame.reset() runs.
/// </summary>
public class ManagesPlayer : SingletonObject<ManagesPlayer> {

	[Serializable]
	public class PlayerValues {
		public bool canMove = true;
		public bool canUseAbilities = true;
	}

	public GameObject player;
	public GameObject playerMesh;
	public GameObject cameraFollow;
	public Renderer playerMeshRenderer;
	public Rigidbody playerPhysicsController;
	public Animator playerAnimator;
	public ParticleSystem playerReadingParticleSystem;
	public ChecksGrounded playerGroundCheck;
	public CanDie playerAliveStatus;
	public HasParticleHair hair;
	public IncreaseFallingSpeed playerFallSpeedAccelerator;
	public ChangeHairColorAccordingPowerUp hairColorModule;

	public PlayerValues playerValues = new PlayerValues();

	// The player's controller while its movement is stopped.
	MovementControllers stoppedController;

	protected override void OnStart() {
		if (player == null) player = GameObject.FindGameObjectWithTag("Player");
		if (playerMesh == null) playerMesh = player;
		if (cameraFollow == null) cameraFollow = GameObject.FindGameObjectWithTag("CameraFollow");

		playerMeshRenderer = fill(playerMeshRenderer, playerMesh);
		playerPhysicsController = fill(playerPhysicsController, player);
		playerAnimator = fill(playerAnimator, player);
		playerGroundCheck = fill(playerGroundCheck, player);
		playerAliveStatus = fill(playerAliveStatus, player);
		hair = fill(hair, player);
		playerFallSpeedAccelerator = fill(playerFallSpeedAccelerator, player);
		hairColorModule = fill(hairColorModule, player);

		// Trigger_TeleportPlayer moves the object tagged RespawnPoint to set the player's respawn.
		GameObject respawnPoint = GameObject.FindGameObjectWithTag("RespawnPoint");
		if (playerAliveStatus.respawnPosition == null && respawnPoint != null) {
			playerAliveStatus.respawnPosition = respawnPoint.transform;
		}

		SingletonObject<ManagesGame>.getInstance().reset();
	}

	T fill<T>(T given, GameObject owner) where T : Component {
		return (given != null) ? given : owner.GetComponent<T>();
	}

	/// <summary>
	/// Stopping holds the player's mover in place (STATIC controller); resuming gives back the
	/// controller it had.
	/// </summary>
	public void canMove(bool value) {
		MovementControllerSettings movement = player.GetComponent<CanMove>().controllerSettings;
		if (!value && playerValues.canMove) {
			stoppedController = movement.currentController;
			movement.currentController = MovementControllers.STATIC;
		} else if (value && !playerValues.canMove) {
			movement.currentController = stoppedController;
		}
		playerValues.canMove = value;
	}

	public void canUseAbilities(bool value) {
		playerValues.canUseAbilities = value;
	}
}
