using UnityEngine;

// this class is used to trigger particle effects
public class Trigger_emitParticles : MonoBehaviour {
	
	// the particle system
	public ParticleSystem particleSystem;
	
	// the amount of particles
	public int amount = 100;
	
	// start the emitting process
	public void run() {
		// Emits the burst instantly, whatever the system's play state.
		this.particleSystem.Emit(this.amount);
	}
	
	// empty method
	public void leave() {
		
	}
}
