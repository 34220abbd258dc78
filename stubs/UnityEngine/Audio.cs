// Plain stand-in for Unity audio. An AudioSource plays its clip for the clip's length in game time
// (Time.time), looping if asked, and keeps its volume; an AudioMixer keeps exposed float parameters.
// No sound is output.
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
		public AudioClip(string name, float length) { this.name = name; this.length = length; } // stand-in
		public float length { get; private set; }
	}

	public class AudioSource : Behaviour {
		AudioClip current;
		float start, pausedAt, vol = 1f;
		bool playing, paused;
		public bool loop;
		// Changing the clip stops playback.
		public AudioClip clip { get { return current; } set { Stop(); current = value; } }
		public float volume { get { return vol; } set { vol = Mathf.Clamp(value, 0f, 1f); } }
		public bool isPlaying { get { return playing && current != null && (loop || Time.time - start < current.length); } }
		public float time {
			get {
				if (paused) return pausedAt;
				if (!isPlaying) return 0f;
				float t = Time.time - start;
				return loop && current.length > 0f ? t % current.length : t;
			}
			set { if (paused) pausedAt = value; else start = Time.time - value; }
		}
		// Play after Pause resumes where it was paused; otherwise it starts from the beginning.
		public void Play() {
			if (paused) { paused = false; playing = true; start = Time.time - pausedAt; return; }
			playing = true; start = Time.time;
		}
		public void Pause() {
			if (!isPlaying) return;
			pausedAt = time; paused = true; playing = false;
		}
		public void Stop() { playing = paused = false; }
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
		public AudioMixer(params string[] exposedParameters) { foreach (string p in exposedParameters) exposed[p] = 0f; } // stand-in: each at 0 dB
		public bool SetFloat(string name, float value) { exposed[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return exposed.TryGetValue(name, out value); }
	}
}
