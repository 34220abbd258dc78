/*
 * Counts a lifetime down in hundredths of a second. As the remaining count reaches each configured
 * prelay, it runs a one-shot step: a destruction particle burst, hiding a renderer, stopping
 * particle emission, switching AI off, running a trigger increase, or disabling a collider. Each
 * step has its own triggered flag, so it fires only once. At zero it lowers the spawn counters of
 * generator objects and destroys or deactivates its own GameObject. The countdown pauses while the
 * menu is open, and other components start it by enabling it.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {
	/// <summary>
	/// Units are hundredths of a second, so the default of 500 is about five seconds.
	/// </summary>
	public int time = 500;

	public bool timeIsRandom;
	public int randomTimeMinimum;

	public ParticleSystem destructionEffect;
	public int destructionStrength;
	public int destructionTimePrelay;
	bool triggered_destruction;

	// only Renderer hide
	public GameObject rendererObject;
	public bool hideRenderer;
	public int rendererHidingPrelay;
	bool triggered_renderer;
	// dont destroy, only deactivate
	public bool doNotRemove;

	// special:
	public bool killParticleSystems;
	public int particleSystemKillPrelay;
	public ParticleSystem[] particleSystemsToKill;
	bool triggered_particles;

	// AI turn off
	public bool turnOffAI;
	public AI_Entity AI;
	public AI_Entity[] additionalAIs;
	public int aiTurnOffPrelay;
	bool triggered_AI;

	// collider turn off
	public bool turnOffCollider;
	public Collider collider;
	public int colliderTurnOffPrelay;
	bool triggered_collider;

	// Spawn handling
	public GameObject reduceSpawnAmount;
	public string reduceSpawnByName;

	// trigger value increase
	public Trigger_IncreaseTriggerValue increaseTrigger;
	public int increaseTriggerPrelay;
	bool triggered_increaseTrigger;



	// Use this for initialization
	void Start () {
		if (timeIsRandom) {
			// Random.Range with int arguments excludes the upper bound, so the lifetime falls
			// between randomTimeMinimum and time minus one.
			time = Random.Range(randomTimeMinimum, time);
		}
	}

	void FixedUpdate () {
		if (SingletonObject<ManagesGame>.getInstance().menuIsOpen == true) {
			return;
		}
		// The cast to int drops fractions on every step. A 0.02 s step lowers the count by exactly
		// 2, but a 0.015 s step gives 1.5, which truncates to 1.
		time -= (int) ((100f) * Time.deltaTime);


		// Prelays are compared with the remaining count, so a prelay of 50 fires with half a
		// second left. A prelay of 0 fires on the same call as removal, because these checks run
		// first.
		if (triggered_destruction == false && destructionEffect != null && time <= destructionTimePrelay) {
			destructionEffect.gameObject.SetActive(true);
			destructionEffect.Emit(destructionStrength);
			triggered_destruction = true;
		}

		if (triggered_renderer == false && hideRenderer && rendererObject != null && time <= rendererHidingPrelay ) {
			rendererObject.GetComponent<Renderer>().enabled = false;
			triggered_renderer = true;
		}

		if (triggered_particles == false && killParticleSystems && time <= particleSystemKillPrelay) {
			foreach (ParticleSystem system in particleSystemsToKill) {
				ParticleSystem.EmissionModule systemEmitter = system.emission;
				systemEmitter.enabled = false;
			}
			triggered_particles = true;
		}

		// AI turning off
		if (triggered_AI == false && turnOffAI && time <= aiTurnOffPrelay) {
			AI.off = true;
			if (additionalAIs.Length > 0) {
				foreach (AI_Entity additionalAI in additionalAIs) {
					additionalAI.off = true;
				}
			}
			triggered_AI = true;
		}

		// trigger value
		if (triggered_increaseTrigger == false && time <= increaseTriggerPrelay && increaseTrigger != null) {
			increaseTrigger.run();
			triggered_increaseTrigger = true;
		}



		// collider turning off
		if (triggered_collider == false && turnOffCollider && time <= colliderTurnOffPrelay) {
			collider.enabled = false;
			triggered_collider = true;
		}

		// -100 marks the end as handled and the count only falls from there, so spawn counts drop and
		// removal happens only once.
		if (time <= 0 && time > -100) {
			if (reduceSpawnAmount != null) {
				reduceSpawnAmount.GetComponent<ObjectGenerator>().existingSpawns--;
			}
			// The object named by reduceSpawnByName is looked up by name at the moment of removal;
			// an empty name skips the lookup.
			if (reduceSpawnByName.Length > 0) {
				GameObject tempObject = GameObject.Find (reduceSpawnByName);
				tempObject.GetComponent<ObjectGenerator>().existingSpawns--;
			} 

			if (doNotRemove == false) {
				Destroy(this.gameObject);
			} else {
				this.gameObject.SetActive (false);
			}
			time = -100;
		}
	}
}
