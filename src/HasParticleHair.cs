/*
 * About twenty times a second, switches the hair particle emission from isHairActive, forces it
 * off once the body has died, and applies currentColor as the start colour.
 */
using UnityEngine;

public class HasParticleHair : MonoBehaviour {
	public ParticleSystem hair;
	public bool isHairActive;
	public bool forceNoHair;
	public CanDie body;
	public Color currentColor;

	float timeOver;
	float updateTime = 0.05f; // 20 Hz Update
	
	// Update is called once per frame
	void Update () {
		timeOver += 1f * Time.deltaTime;
		
		if (timeOver >= updateTime) {
			UpdateStep();
			timeOver = 0f;
		}
	}

	void UpdateStep() {
		SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(hair,isHairActive);

		// This runs after the first call, so a dead body overrides isHairActive in the same step.
		if (body.hasDied()) {
			SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(hair,false);
		}


		hair.startColor = currentColor;
	}
}
