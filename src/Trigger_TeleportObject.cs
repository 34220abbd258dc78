/*
This script is used to teleport an object to another location.
*/
using UnityEngine;

/// <summary>
/// Moves an object to a location, optionally fixing rotation, velocity and cloth.
/// </summary>
public class Trigger_TeleportObject : MonoBehaviour {
	
	/// <summary>
	/// the object to be teleported
	/// </summary>
	public GameObject target;
	
	/// <summary>
	/// the new transform position of the object to be teleported
	/// </summary>
	public Transform targetLocation;
	
	/// <summary>
	/// Reset the velocity of the target object
	/// </summary>
	public bool resetVelocity;
	
	/// <summary>
	/// Force the target to rotate in the specified rotation value
	/// </summary>
	public bool forceRotation;
	
	/// <summary>
	/// The rotation value the target will rotate towards
	/// </summary>
	public Vector3 newRotation;
	
	/// <summary>
	/// Resets cloth simulation
	/// </summary>
	public bool resetCloth;
	
	/// <summary>
	/// The cloth to reset
	/// </summary>
	public Cloth cloth;

	/// <summary>
	/// Method triggers the teleportation event.
	/// </summary>
	public void run()
	{
		if (this.resetCloth)
		{
			// Cloth fading is turned off around the move and then cleared, so the jump is not
			// simulated as motion.
			this.cloth.SetEnabledFading(false);
		}
		this.target.transform.position = this.targetLocation.position;
		if (this.forceRotation)
		{
			this.target.transform.rotation = Quaternion.Euler(this.newRotation);
		}
		if (this.resetVelocity)
		{
			// Requires a Rigidbody on the target when resetVelocity is set.
			this.target.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		if (this.resetCloth)
		{
			this.cloth.SetEnabledFading(true);
			this.cloth.ClearTransformMotion();
		}
	}
}
