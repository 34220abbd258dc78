/*
This script is used to update the current objective.
*/
using UnityEngine;

public class Trigger_updateCurrentObjective : MonoBehaviour {
	
	// the objective to set
	public TextAsset objective;
	
	// do not show a message
	public bool suppressMessage;
	
	// set the new objective message
	public void run() {
		string newObjective = this.objective.ToString();
		// The message appears only when the objective actually changes, so re-entering stays
		// quiet.
		if (newObjective != SingletonObject<ManagesGame>.getInstance().currentObjective)
		{
			SingletonObject<ManagesGame>.getInstance().currentObjective = newObjective;
			if (! this.suppressMessage)
			{
				SingletonObject<ManagesGame>.getInstance().showBottomMessage("Updated Objective.", 3f);
			}
		}
	}
}
