/*
This script is used to trigger a bottom message.
*/
using UnityEngine;

public class Trigger_showBottomMessage : MonoBehaviour {
	
	// the message to show
	public TextAsset message;
    
    // how long the message stays visible
    public int duration = 3;
	
	// shows the specified message for the time specified in the public
	// variable duration.
	public void run() {
		// Shows the asset's text; duration is in the units showBottomMessage expects.
		SingletonObject<ManagesGame>.getInstance().showBottomMessage(
			this.message.ToString(),
			this.duration
		);
	}
}
