/*
This script is used to add a list entry via a trigger.
*/
using UnityEngine;

/// <summary>
/// Adds the configured list entry on entering, or on leaving when onLeave is set.
/// </summary>
public class Trigger_addListEntry : MonoBehaviour {
	
	// add the specified string
	public string entry;
	
	// Add the string On Leave
	public bool onLeave;
	
	
	// adds the specified string
	public void run()
	{
		// Each pass through the trigger adds the entry again; duplicates depend on setListEntry.
		if (! this.onLeave)
		{
			SingletonObject<ManagesGame>.getInstance().setListEntry(this.entry);
		}
	}
	
	/// Add the string On Leave.
	public void leave()
	{
		if (this.onLeave)
		{
			SingletonObject<ManagesGame>.getInstance().setListEntry(this.entry);
		}
	}
}
