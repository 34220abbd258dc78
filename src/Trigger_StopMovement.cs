/*
This script is used to restrict movement of the main character.
*/
using UnityEngine;

/// <summary>
/// Locks player movement and optionally abilities, restoring exactly the same ones on leave.
/// </summary>
public class Trigger_StopMovement : MonoBehaviour {
	
	// restrict all abilities
	public bool restrictsAbilities;
	
	// restrict only abilities
	public bool onlyAbilities;
	
	// has the method already been activated?
	private bool wasActivated;
	
	/// <summary>
	/// Restrict movement and abilities
	/// </summary>
	/// <param name="other">Other.</param>
	public void run(Collider other) {
		if(!this.wasActivated)
		{
			// onlyAbilities leaves movement free; abilities are restricted only when
			// restrictsAbilities is also set.
			if (!this.onlyAbilities) {
				SingletonObject<ManagesPlayer>.getInstance().canMove(false);
			}
			if (this.restrictsAbilities) {
				SingletonObject<ManagesPlayer>.getInstance().canUseAbilities(false);
			}
			this.wasActivated = true;
		}
	}
	
	/// <summary>
	/// Releases the single stopped movement or abilities.
	/// </summary>
	/// <param name="other">Other.</param>
	public void leave(Collider other) {
		// Releases only after a run(), so the calls stay paired and never unlock something this
		// trigger did not lock.
		if (this.wasActivated)
		{
			if (!this.onlyAbilities) {
				SingletonObject<ManagesPlayer>.getInstance().canMove(true);
			}
			if (this.restrictsAbilities) {
				SingletonObject<ManagesPlayer>.getInstance().canUseAbilities(true);
			}
			this.wasActivated = false;
		}
	}
}
