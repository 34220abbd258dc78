/*
This script is used to update the level progress.
*/
using UnityEngine;

public class Trigger_UpdateLevelProgress : MonoBehaviour {
	
	// the level to finish
	public Levels level;
	
	// the value of the finished state
	public bool value;
	
	/// <summary>
	/// This method sets the level as finished.
	/// </summary>
	public void run() {
		// Writes the given value, so false can mark a level unfinished again.
		SingletonObject<ManagesGame>.getInstance().setLevelStatus(this.level, this.value);
	}
}
