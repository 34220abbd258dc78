/*
 * Every speed seconds while the menu is closed, emits a particle burst. If triggersSunlight is
 * set, it also raises the light's intensity toward sunLightmultiplier times its starting value,
 * then fades it back down to that starting value.
 */
using UnityEngine;

public class SunEmmiterScript : MonoBehaviour {

	[SerializeField]
	private ParticleSystem particleSystem;
	[SerializeField]
	private Light sunLight;

	[SerializeField]
	private float speed = 8f;
	[SerializeField]
	private int numberOfParticles = 400;
	[SerializeField]
	private bool triggersSunlight = true;
	private float defaultIntensity;
	private bool sunLightRising;
	[SerializeField]
	private float counter = 0f;
	public float sunLightmultiplier = 10f;
	public float sunLightspeedIn = 3f;
	public float sunLightspeedOut = 2f;
		
	
	void Start () {
		defaultIntensity = sunLight.intensity;
	}
	
	void Update () {

		if(SingletonObject<ManagesGame>.getInstance().menuIsOpen) {
			return;
		}

		counter += 1 * Time.deltaTime;
		if(counter >= speed) {
			if(triggersSunlight) {
				sunLightRising = true;
			}
			particleSystem.Emit(numberOfParticles);
			counter = 0;
		}

		if(sunLightRising) {
			// With the defaults, rising at 3 times the base intensity per second to reach 10 times
			// takes about 3 seconds; falling at 2 per second takes about 4.5 seconds.
			if(sunLight.intensity < defaultIntensity * sunLightmultiplier) {
				sunLight.intensity += defaultIntensity * sunLightspeedIn * Time.deltaTime;
			}
			else {
				sunLightRising = false;
			}
		}

		if(!sunLightRising && sunLight.intensity > defaultIntensity) {
			sunLight.intensity -= defaultIntensity * sunLightspeedOut * Time.deltaTime;
		} 
	
	}

}
