// Plain stand-in for Unity's application-wide statics: Debug, Application, Screen, Cursor,
// QualitySettings, RenderSettings. They keep the values set on them; nothing is drawn, no window
// or display is touched, and Quit only records that quitting was asked.
namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { System.Console.WriteLine(message); }
		// Break pauses only the editor, and lines and rays show only in its scene view: a built player goes on.
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application {
		public static bool quitRequested; // stand-in: set by Quit()
		public static void Quit() { quitRequested = true; }
	}

	public struct Resolution {
		public int width, height, refreshRate;
	}

	public static class Screen {
		static Screen() { Reset(); }
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; private set; }
		public static Resolution currentResolution { get; private set; }
		public static Resolution[] resolutions { get; set; } // stand-in: settable list of the display's modes
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) {
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
			if (fullscreen) currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
		}
		internal static void Reset() {
			resolutions = new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
			SetResolution(1920, 1080, true, 60);
		}
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor {
		public static CursorLockMode lockState;
		public static bool visible = true;
		internal static void Reset() { lockState = CursorLockMode.None; visible = true; }
	}

	public static class QualitySettings {
		static int level = 5;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
		public static int GetQualityLevel() { return level; }
		internal static void Reset() { level = 5; }
	}

	public static class RenderSettings {
		static RenderSettings() { Reset(); }
		public static Color fogColor;
		public static float fogDensity, fogEndDistance, reflectionIntensity;
		internal static void Reset() {
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogDensity = 0.01f; fogEndDistance = 300f; reflectionIntensity = 1f;
		}
	}

	// Stand-in only: clears the statics of the stand-in files other than Core, Math and Physics.
	internal static class StandInStatics {
		internal static void Reset() {
			Application.quitRequested = false;
			Screen.Reset(); Cursor.Reset(); QualitySettings.Reset(); RenderSettings.Reset();
			GUI.Reset();
			SceneManagement.SceneManager.Reset();
		}
	}
}
