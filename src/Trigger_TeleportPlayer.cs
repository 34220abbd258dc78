/*
This script is used to teleport the player.
*/
using UnityEngine;

/// <summary>
/// Moves the player, and optionally the camera, to a target or to the remembered location, reviving
/// a dead player first.
/// </summary>
public class Trigger_TeleportPlayer : MonoBehaviour {
	/// <summary>
	/// The target to teleport to.
	/// </summary>
	public Transform target;
	
	/// <summary>
	/// Teleport the camera, as well.
	/// </summary>
	public bool teleportCamera;
	
	/// <summary>
	/// Use the last remembered transform position of the player.
	/// </summary>
	public bool useRememberedLocation;
	
	// Force the camera to use a camera rotation.
	public bool forceCameraRotation;
	
	// The camera rotation to use.
	public Vector2 cameraRotation;
	
	// Use the last remembered camera rotation.
	public bool useRememberedCameraRotation;
	
	// Use the last remembered player rotation.
	public bool useRememberedPlayerRotation;
	
	// Force the player to use a specific rotation
	public bool forcePlayerRotation;
	
	// The player rotation to use.
	public Vector3 playerRotation;
	
	// Move the player with the given vector force.
	public Vector3 applyForce;
	
	// The target position.
	private Vector3 targetPosition;
	
	// Set this position as the player respawn point.
	public bool setAsRespawnPoint;
	
	/// <summary>
	/// This method is used to trigger the teleport.
	/// </summary>
	public void run() {
		// A dead player is revived and made visible before moving, with respawnTime taken from
		// real time.
		if (
			SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.hasDied()
		)
		{
			SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.isDead = false;
			SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.toggleVisibility(true);
			SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.respawnTime = Time.realtimeSinceStartup;
		}
		// A remembered location of exactly zero means unset, so a real spot at the world origin
		// cannot be used.
		if (this.useRememberedLocation)
		{
			
			// Remembered Location NOT set
			if ( SingletonObject<ManagesGame>.getInstance().rememberedLocation 
				== new Vector3(
					0.0f,
					0.0f,
					0.0f
				)
			)
			{
				// Returns before any movement, but after any revival above.
				return;
			}
			else
			{
				this.targetPosition = SingletonObject<ManagesGame>.getInstance().rememberedLocation;
			}
		}
		else
		{
			this.targetPosition = this.target.position;
		}
		
		// The camera carrier and follow target move to the same point, so the camera does not
		// trail in from the old place.
		SingletonObject<ManagesPlayer>.getInstance().player.transform.position = this.targetPosition;
		
		if (this.teleportCamera)
		{
			SingletonObject<ManagesCamera>.getInstance().carrier.transform.position = this.targetPosition;
			SingletonObject<ManagesCamera>.getInstance().cameraFollow.transform.position = this.targetPosition;
		}
		if (this.useRememberedPlayerRotation)
		{
			// Clears x and z on the stored quaternion itself, changing the remembered value for
			// later uses.
			SingletonObject<ManagesGame>.getInstance().rememberedRotation.x = 0;
			SingletonObject<ManagesGame>.getInstance().rememberedRotation.z = 0;
			SingletonObject<ManagesPlayer>.getInstance().player.transform.rotation = SingletonObject<ManagesGame>.getInstance().rememberedRotation;
		}
		
		// Runs after the remembered rotation, so a forced rotation wins when both are set.
		if (this.forcePlayerRotation)
		{
			SingletonObject<ManagesPlayer>.getInstance().player.transform.rotation = Quaternion.Euler(
				this.playerRotation
			);
		}
		
		if (this.applyForce != new Vector3(0.0f, 0.0f, 0.0f))
		{
			// Force is added before velocity is zeroed below, so with ForceMode.Force only what
			// the next physics step applies remains.
			SingletonObject<ManagesPlayer>.getInstance().playerPhysicsController.AddForce(
				this.applyForce,
				ForceMode.Force
			);
		}
		
		// Resets falling acceleration and velocity so no momentum from before the jump carries
		// over.
		SingletonObject<ManagesPlayer>.getInstance().playerFallSpeedAccelerator.resetStrength();
		SingletonObject<ManagesPlayer>.getInstance().playerPhysicsController.velocity = Vector3.zero;
		
		if (this.setAsRespawnPoint)
		{
			// Throws if no object is tagged RespawnPoint.
			GameObject respawnPoint = GameObject.FindWithTag("RespawnPoint");
        	respawnPoint.transform.position = this.targetPosition;
		}
		
		if (this.forceCameraRotation)
		{
			// useRememberedCameraRotation applies only when forceCameraRotation is set.
			if (!this.useRememberedCameraRotation) {
				SingletonObject<ManagesCamera>.getInstance().carrier.GetComponent<CanMove>().controllerSettings.followingSettings.followHorizontalAngle = this.cameraRotation.x;
				SingletonObject<ManagesCamera>.getInstance().carrier.GetComponent<CanMove>().controllerSettings.followingSettings.followVerticalAngle = this.cameraRotation.y;
			} else {
				SingletonObject<ManagesCamera>.getInstance().carrier.GetComponent<CanMove>().controllerSettings.followingSettings.followHorizontalAngle = SingletonObject<ManagesGame>.getInstance().rememberedCameraRotation.x;
				SingletonObject<ManagesCamera>.getInstance().carrier.GetComponent<CanMove>().controllerSettings.followingSettings.followVerticalAngle = SingletonObject<ManagesGame>.getInstance().rememberedCameraRotation.y;
			}
		}
	}
}
