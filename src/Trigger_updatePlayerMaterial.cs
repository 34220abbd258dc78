/*
This script is used to update the player materials (story-related).
*/
using UnityEngine;

public class Trigger_updatePlayerMaterial : MonoBehaviour {
	
	// the new source material
	public Material source;
	
	// update the material
	public void run() {
		// Updates the hair module's base material as well, so later hair changes start from the
		// new one.
		SingletonObject<ManagesPlayer>.getInstance().hairColorModule.originalMaterial = this.source;
		SingletonObject<ManagesPlayer>.getInstance().playerMeshRenderer.sharedMaterial = this.source;
	}
	
	// empty method
	public void leave() {
		
	}
}
