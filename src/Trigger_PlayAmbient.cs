/*
This script is used to trigger the change of the ambient sound
in the scene.
*/
using UnityEngine;
using System.Collections;

/// <summary>
/// Trigger that swaps the scene ambient once per entry; leave() must be called before it can fire
/// again.
/// </summary>
public class Trigger_PlayAmbient : MonoBehaviour {
	
	// the new ambient sound
	public Ambient ambient;
	
	// the delay before the new ambient starts playing
	public float delay;
	
	// the level, by which the new ambient will be played
	[Range(0.0f, 1.0f)]
	public float level = 1.0f;
	
	// state of activation
	private bool wasActivated;
	
	/// <summary>
	/// Sets the new ambient sound
	/// </summary>
	public void run() {
		if (!wasActivated)
		{
			// A delay of zero or less applies the ambient immediately instead of starting the
			// coroutine.
			if (this.delay > 0)
			{
				// Started by name, so renaming playWithDelay silently breaks this call.
				this.StartCoroutine("playWithDelay", this.delay);
			}
			else
			{
				SingletonObject<ManagesSound>.getInstance().setAmbient(this.ambient, this.level);
			}
			// Set even when the change is still pending, so a second run() during the delay does
			// nothing.
			this.wasActivated = true;
		}
	}
	
	/// <summary>
	/// Resets the trigger
	/// </summary>
	public void leave() {
		this.wasActivated = false;
	}
	
	/// <summary>
	/// Sets the ambient sound after the specified delay has passed
	/// </summary>
	/// <returns>The with delay.</returns>
	/// <param name="seconds">Seconds.</param>
	private IEnumerator playWithDelay(float seconds) {
		yield return new WaitForSeconds(seconds);
		SingletonObject<ManagesSound>.getInstance().setAmbient(this.ambient, this.level);
	}
}
