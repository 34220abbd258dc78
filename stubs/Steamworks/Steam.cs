// A plain stand-in for Steamworks.NET: no Steam client is needed or contacted. SteamManager is
// initialized once one has awoken in the scene; achievements are kept in memory.
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour {
	static SteamManager instance;
	public static bool Initialized { get { return instance != null; } }
	void Awake() { instance = this; }
}

namespace Steamworks {
	public static class SteamUserStats {
		static HashSet<string> achievements = new HashSet<string>();
		static HashSet<string> stored = new HashSet<string>();

		static SteamUserStats() { StandIn.OnReset += () => { achievements.Clear(); stored.Clear(); }; }

		public static bool SetAchievement(string name) { achievements.Add(name); return true; }
		public static bool StoreStats() { stored.UnionWith(achievements); return true; }
		/// <summary>Reads back an achievement as stored by StoreStats.</summary>
		public static bool GetAchievement(string name, out bool achieved) { achieved = stored.Contains(name); return true; }
	}
}
