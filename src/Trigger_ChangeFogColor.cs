/*
 * Sets the global fog color on run. If revertToOriginal is set, leave restores the color that was
 * active at that run.
 */
using UnityEngine;

public class Trigger_ChangeFogColor : MonoBehaviour {
	public Color color;
	public bool revertToOriginal;
	Color originalColor;
	public void run(){
		originalColor = RenderSettings.fogColor;
		RenderSettings.fogColor = color;
	}
	public void leave(){
		if(revertToOriginal){
			RenderSettings.fogColor = originalColor;
		}
	}
}
