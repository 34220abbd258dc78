/*
 * Asks the game manager's utility functions to load sceneName asynchronously on run.
 */
using UnityEngine;

public class Trigger_LoadAsyncScene : MonoBehaviour {

	public string sceneName; 
	public bool loadPlannedScene;
	public void run(){
		SingletonObject<ManagesGame>.getInstance().utilityFunctions.loadAsyncScene(sceneName);
	}
}
