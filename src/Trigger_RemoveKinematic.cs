/*
This script is used to remove the kinematic flag of a rigidbody, using a trigger.
*/
using UnityEngine;

/// <summary>
/// Sets the kinematic and gravity state of each listed body; leave() does nothing.
/// </summary>
public class Trigger_RemoveKinematic : MonoBehaviour {
	
	// the target rigidbody to change
	public Rigidbody[] bodies;
	
	// if reverse is active, isKinematic will be true instead
	public bool reverse;
	
	// if active, activate gravity as well
	public bool activateGravity;
	
	// sets isKinematic to false (isKinematic = true, if reverse is true)
	public void run()
	{
		if (this.reverse)
		{
			foreach (Rigidbody body in bodies)
			{
				body.isKinematic = true;
				if (this.activateGravity)
				{
					// In reverse mode activateGravity turns gravity off, mirroring the normal
					// branch.
					body.useGravity = false;	
				}
			}
		}
		else
		{
			foreach (Rigidbody body in bodies)
			{
				body.isKinematic = false;
				if (this.activateGravity)
				{
					body.useGravity = true;
				}
			}
		}
	}
	
	public void leave() {
		
	}
}
