// Plain stand-in for Unity's ParticleSystem: counts the particles emitted (Clear empties them),
// keeps its play state (playing from the start, as with play-on-awake) and its modules' values.
// Nothing is simulated or drawn; particles never die on their own.
namespace UnityEngine {
	public class ParticleSystem : Component {
		bool emissionEnabled = true;
		public int particleCount { get; private set; }
		public bool isPlaying { get; private set; } = true;
		public Color startColor { get; set; } = Color.white;
		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public void Emit(int count) { particleCount += count; }
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		// Simulate leaves the system paused; restart empties it first.
		public void Simulate(float t, bool withChildren, bool restart) {
			if (restart) particleCount = 0;
			isPlaying = false;
		}

		// Modules are views that write through to their system.
		public struct MainModule {
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public Color startColor { get { return system.startColor; } set { system.startColor = value; } }
		}

		public struct EmissionModule {
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
		}
	}
}
