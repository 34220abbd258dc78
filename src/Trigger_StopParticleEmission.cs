/*
This method is used to stop all particle emission from the particle system.
*/
using UnityEngine;

/// <summary>
/// Stops emission on a main particle system plus any extras, through the shared utility function.
/// </summary>
public class Trigger_StopParticleEmission : MonoBehaviour {
	
	/// <summary>
	/// The particle system to stop the emission from
	/// </summary>
	public ParticleSystem particleSystem;
	
	/// <summary>
	/// Additional particle systems to stop the emission from as well
	/// </summary>
	public ParticleSystem[] additionalSystems;
	
	// this method stops the emission from the particle system
	public void run()
	{
		SingletonObject<ManagesGame>.getInstance()
									.utilityFunctions
									.particleEmission(this.particleSystem, false);
		// Throws if additionalSystems is null; an empty array just skips the loop.
		if (this.additionalSystems.Length > 0)
		{
			foreach (ParticleSystem system in this.additionalSystems)
			{
				SingletonObject<ManagesGame>.getInstance()
											.utilityFunctions
											.particleEmission(system, false);
			}
		}
	}
	
	// empty method
	public void leave() {
		
	}
}
