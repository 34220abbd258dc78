// Plain stand-in for Unity's rendering and animation components and assets: Camera, Light,
// Renderer, Material, Texture, Font, Animator. They keep their values; nothing is rendered or animated.
using System.Collections.Generic;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour {
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public float farClipPlane = 1000f;
	}

	public class Light : Behaviour {
		public float intensity = 1f;
	}

	public class Renderer : Component {
		Material shared = new Material();
		public bool enabled = true;
		public Material sharedMaterial { get { return shared; } set { shared = value; } }
		// Reading material gives this renderer its own copy of the shared material the first time.
		public Material material {
			get {
				if (shared != null && !ReferenceEquals(shared.owner, this)) shared = new Material(shared) { owner = this };
				return shared;
			}
			set { shared = value; }
		}
	}

	public class Material : Object {
		internal Renderer owner;
		public Color color = Color.white;
		public Material() { } // stand-in: a plain white material
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object { }

	// Keeps parameter values (bools as 0/1) and layer weights; there is no controller or motion.
	public class Animator : Behaviour {
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public float[] layerWeights = { 1f }; // stand-in: one entry per controller layer
		public float speed = 1f;
		public int layerCount { get { return layerWeights.Length; } }
		public void SetBool(string name, bool value) { values[name] = value ? 1f : 0f; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public void SetInteger(string name, int value) { values[name] = value; }
		public bool GetBool(string name) { return GetFloat(name) != 0f; }
		public float GetFloat(string name) { float v; return values.TryGetValue(name, out v) ? v : 0f; }
		public int GetInteger(string name) { return (int)GetFloat(name); }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { return layerWeights[layerIndex]; }
	}
}
