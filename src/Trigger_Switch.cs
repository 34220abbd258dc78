/*
This script is used to toggle switches.
*/
using UnityEngine;

/// <summary>
/// Sets a switch to a fixed value on entering, or on leaving when onLeave is set, never both.
/// </summary>
public class Trigger_Switch : MonoBehaviour {
	
	// the Switch to toggle
	public Switches Switch;
	
	// the value to set the Switch to
	public bool value;
	
	// toggle the switch after leaving the following trigger
	public bool onLeave;
	
	// activates the Switch with the specified value
	public void run()
	{
		// The value is set as given, not toggled, so repeated runs give the same result.
		if (! this.onLeave)
		{
			SingletonObject<ManagesGame>.getInstance().setSwitch(this.Switch, this.value);
		}
	}
	
	public void leave()
	{
		if (this.onLeave)
		{
			SingletonObject<ManagesGame>.getInstance().setSwitch(Switch, value);
		}
	}
}
