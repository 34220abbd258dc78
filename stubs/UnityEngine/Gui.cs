// Plain stand-in for Unity's immediate-mode GUI and UI.Text. GUI draws nothing: it records what each
// frame's OnGUI pass would draw (text areas with text, colour and font size; textures) in GUI.drawn,
// which GUI.BeginFrame clears. GUIStyle.CalcSize estimates a size from the font size and characters.
using System.Collections.Generic;

namespace UnityEngine {
	public enum ScaleMode { StretchToFill = 0, ScaleToFit = 2 }
	public enum TextAnchor { UpperLeft, UpperCenter }

	public static class GUI {
		// Stand-in: one thing drawn in this frame's OnGUI pass (text for text areas, texture for textures).
		public class Drawn {
			public Rect rect;
			public string text;
			public Texture texture;
			public Color color;
			public int fontSize, depth;
		}
		public static readonly List<Drawn> drawn = new List<Drawn>(); // stand-in
		static GUISkin defaultSkin = new GUISkin(), current;
		public static Color color = Color.white;
		public static int depth;
		public static GUISkin skin { get { return current ?? defaultSkin; } set { current = value; } }
		public static string TextArea(Rect position, string text) {
			drawn.Add(new Drawn { rect = position, text = text, color = color, fontSize = skin.textArea.fontSize, depth = depth });
			return text;
		}
		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) {
			drawn.Add(new Drawn { rect = position, texture = image, color = color, depth = depth });
		}
		public static void FocusControl(string name) { }
		// Stand-in: called by the core before each frame's OnGUI pass; GUI state starts over each pass.
		internal static void BeginFrame() { drawn.Clear(); color = Color.white; depth = 0; current = null; }
		internal static void Reset() { BeginFrame(); defaultSkin = new GUISkin(); }
	}

	public class GUIContent {
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public class GUISkin : Object {
		public Font font;
		public GUIStyle label = new GUIStyle(), textArea = new GUIStyle();
	}

	public class GUIStyleState {
		public Color textColor = Color.black;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public Font font;
		public int fontSize; // 0: the font's default size
		public GUIStyleState normal = new GUIStyleState();
		// Estimate: half the font size per character of the longest line, 1.2 times it per line.
		public Vector2 CalcSize(GUIContent content) {
			float size = fontSize > 0 ? fontSize : 13;
			string[] lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) if (line.Length > longest) longest = line.Length;
			return new Vector2(longest * size * 0.5f, lines.Length * size * 1.2f);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text = "";
		public int fontSize = 14;
	}
}
