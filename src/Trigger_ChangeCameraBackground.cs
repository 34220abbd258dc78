/*
 * Switches the main camera's background color on run. If revertOnExit is set, leave puts back the
 * color and clear flags saved at that run.
 */
using UnityEngine;

public class Trigger_ChangeCameraBackground : MonoBehaviour {

	
	public Color color;
	public bool revertOnExit;
	Color originalColor;
	
	public bool overwriteClearFlags;
	CameraClearFlags originalClearFlag;
	public void run(){
		// The saved color is read again on every run, so leave restores whatever was showing at
		// the latest run.
		originalColor = SingletonObject<ManagesCamera>.getInstance().main.GetComponent<Camera>().backgroundColor;
		SingletonObject<ManagesCamera>.getInstance().main.GetComponent<Camera>().backgroundColor = color;
		// Forcing SolidColor makes the camera clear to the new background color, so it shows.
		if(overwriteClearFlags){
			originalClearFlag = SingletonObject<ManagesCamera>.getInstance().main.GetComponent<Camera>().clearFlags;
			SingletonObject<ManagesCamera>.getInstance().main.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
		}
	}

	public void leave(){
		if(revertOnExit){
			if(overwriteClearFlags){
				SingletonObject<ManagesCamera>.getInstance().main.GetComponent<Camera>().clearFlags = originalClearFlag;
			}
			SingletonObject<ManagesCamera>.getInstance().main.GetComponent<Camera>().backgroundColor = originalColor;
		}
	}
}
