/*
 * On start, clears the game manager's saved progress. Every switch becomes inactive, every level
 * unfinished and every persistent counter zero, and the text log, objective and remembered
 * location are reset to empty or the origin.
 */
using UnityEngine;

public class ResetAllSwitches : MonoBehaviour {

	// Use this for initialization
	void Start () {
		for (int i = 0; i<SingletonObject<ManagesGame>.getInstance().switches.Length; i++ ) {
			SingletonObject<ManagesGame>.getInstance().switches[i].active = false;
		}
		for (int i = 0; i<SingletonObject<ManagesGame>.getInstance().levelsFinished.Length; i++ ) {
			SingletonObject<ManagesGame>.getInstance().levelsFinished[i].finished = false;
		}

		for (int i = 0; i<SingletonObject<ManagesGame>.getInstance().persistentVariables.Length; i++ ) {
			SingletonObject<ManagesGame>.getInstance().persistentVariables[i].counter = 0;
		}
		SingletonObject<ManagesGame>.getInstance().lastTextLog = string.Empty;
		SingletonObject<ManagesGame>.getInstance().currentObjective = string.Empty;
		SingletonObject<ManagesGame>.getInstance().rememberedLocation = new Vector3(0f,0f,0f);
	}

}
