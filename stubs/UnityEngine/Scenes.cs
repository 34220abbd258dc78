// Plain stand-in for Unity's scene management and Resources. SceneManager keeps the active scene's
// name; nothing is loaded or unloaded, objects stay. An async load activates from the frame after it
// began, once its activation is allowed, in the order the loads began (additive loads are done at
// once). Resources.Load reads TextAssets from Resources/<path>.txt below the working folder.
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public class AsyncOperation {
		internal string scene; // the scene still to activate; null once done
		internal readonly int frame = Time.frameCount;
		internal AsyncOperation(string scene) { this.scene = scene; }
		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get { SceneManager.Activate(); return scene == null; } }
	}

	public static class Resources {
		public static T Load<T>(string path) where T : Object {
			string file = Path.Combine(Directory.GetCurrentDirectory(), "Resources", path + ".txt");
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !File.Exists(file)) return null;
			return new TextAsset(Path.GetFileName(path), File.ReadAllText(file)) as T;
		}
	}

	public class TextAsset : Object {
		public TextAsset(string name, string text) { this.name = name; this.text = text; } // stand-in
		public string text { get; private set; }
		public override string ToString() { return text; }
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		public string name { get; internal set; }
	}

	public static class SceneManager {
		static string active = "none";
		static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
		public static Scene GetActiveScene() { Activate(); return new Scene { name = active }; }
		public static void LoadScene(string sceneName) { Activate(); active = sceneName; }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
			AsyncOperation op = new AsyncOperation(mode == LoadSceneMode.Single ? sceneName : null);
			if (op.scene != null) pending.Add(op);
			return op;
		}
		// A load waiting for activation holds back the loads begun after it.
		internal static void Activate() {
			while (pending.Count > 0 && pending[0].allowSceneActivation && Time.frameCount > pending[0].frame) {
				active = pending[0].scene; pending[0].scene = null; pending.RemoveAt(0);
			}
		}
		internal static void Reset() { active = "none"; pending.Clear(); }
	}
}
