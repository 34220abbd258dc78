/*
 * Quits the application on run; Application.Quit has no effect in the editor.
 */
using UnityEngine;

public class Trigger_ExitGame : MonoBehaviour {

	public void run(){
		Application.Quit();
	}
}
