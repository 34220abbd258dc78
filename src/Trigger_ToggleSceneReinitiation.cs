/*
This script is used to toggle the remember-feature for scene reinitiation.
*/
using UnityEngine;

public class Trigger_ToggleSceneReinitiation : MonoBehaviour {
	
	// the target value of the remember feature
	public bool Value;
	
	/// <summary>
	/// Activates the remember feature of the scene reinitiation
	/// with the specified value.
	/// </summary>
	public void run()
	{
		// Stored inverted: Value true clears the pause flag and enables remembering.
		SingletonObject<ManagesGame>.getInstance().pauseSceneReinitiation = !this.Value;
	}
}
