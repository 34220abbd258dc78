/*
This script is used to apply forces on rigidbodies using a trigger.
*/
using UnityEngine;
using System.Collections;

/// <summary>
/// Applies one impulse to a body, then optionally watches conditions to undo the effect.
/// </summary>
public class Trigger_applyForce : MonoBehaviour {
	
	// the rigidbody affected by the force
	public Rigidbody body;
	
	// the move direction
	public Vector3 direction;
	
	// the strength of the force
	public float force;
	
	// remove kinematic state before applying the force
	public bool removeKinematic;
	
	// reset the effect on condition
	public bool resetOnCondition;
	
	// reset the body on leave
	public bool resetOnLeave;
	
	// check for the conditions each check interval
	public float checkInterval;
	
	// the conditions to check
	public ActivationCondition[] conditions;
	
	// number of conditions met
	private int conditionsMet;

	// apply the preset forces
	public void run() {
		if (this.removeKinematic)
		{
			this.body.isKinematic = false;
		}
		// Impulse applies direction times force at once, so direction (0,1,0) and force 5 give 5
		// units of upward impulse.
		this.body.AddForce(this.direction * this.force, ForceMode.Impulse);
		if (this.resetOnCondition)
		{
			// Every run starts another watcher; leave() stops them all by name.
			StartCoroutine("resetSelf");
		}
	}
	
	// reset all effects
	public void leave() {
		if (this.removeKinematic)
		{
			this.body.isKinematic = true;
		}
		if (this.resetOnLeave)
		{
			body.velocity = Vector3.zero;
		}
		// Stops polling, so a manual leave ends any pending condition check.
		StopCoroutine("resetSelf");
	}

	// checks the conditions each interval
	// resets the body if any condition is met
	public IEnumerator resetSelf()
	{
		yield return new WaitForSeconds(this.checkInterval);
		foreach (ActivationCondition condition in this.conditions)
		{
			if (condition.check())
			{
				// The counter is a field, but it resets only after a hit, so it never carries a
				// partial count into the next check.
				++this.conditionsMet;
			}
		}
		if (this.conditionsMet > 0)
		{
			this.conditionsMet = 0;
			// Any single condition suffices; the reset is the same as leaving the trigger.
			this.leave();
		}
		else
		{
			StartCoroutine("resetSelf");
		}
	}
}
