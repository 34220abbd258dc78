/*
This script is used to activate a Steam achievement.
*/
using UnityEngine;

/// <summary>
/// Grants the named Steam achievement on entering, or on leaving when onLeave is set.
/// </summary>
public class Trigger_addSteamAchievement : MonoBehaviour {
	
	// the name of the achievement
	public string achievement;
	
	// activate the achievement On Leave.
	public bool onLeave;
	
	// Activate a Steam achievement
	public void run()
	{
		if (! this.onLeave)
		{
			// Runs on every entry, so repeated grants depend on addSteamAchievement.
			SingletonObject<ManagesGame>.getInstance().addSteamAchievement(this.achievement);
		}
	}
	
	// leave method
	public void leave()
	{
		if (this.onLeave)
		{
			SingletonObject<ManagesGame>.getInstance().addSteamAchievement(achievement);
		}
	}
}
