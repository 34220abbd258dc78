/*
 * Applies hazard rules when something enters this trigger. A player with CanDie is killed unless a
 * configured power-up shields it; that same power-up can instead make this object blow itself up.
 * Objects with the extra tags are killed, and a matching collider, name or tag makes this object
 * explode, kills the other object if it can die, and may run a trigger-value increase.
 * Self-destruction goes through explodeSelf, whose isDestroyed flag makes every later entry return
 * at once.
 */
using UnityEngine;
using System.Collections;

public class ExplodePlayer : MonoBehaviour {
	[Header("Interact with PowerUps")]
	public bool recognizePowerUp;
	public PowerUpTypes powerUp;

	public bool isDestroyedByPowerUp;
	public bool destroyOnFail;

	[Header("Set either DestroyAfterTime or CanDie for self destruction")]
	public DestroyAfterTime destructionHandler;
	public CanDie destructionCanDie;
	[Header("A destruction delay")]
	public float destructionDelay;

	[Header("Explode on Collider")]
	public bool ignorePlayer;
	public Collider explodeOnCollider;
	[Tooltip("Name can either be a GameObject name or Tag")]
	public string explodeOnName;
	public string[] explodeAdditionalTags;

	[Header("Set a IncreaseTriggerValue trigger or find it by tag.")]
	public bool activateColliderTrigger;
	public Trigger_IncreaseTriggerValue collisionEffectTrigger;
	[Tooltip("Leave empty to use GetComponent on the collider.")]
	public string collisionEffectTriggerByName;
	bool isDestroyed;

	public bool playSoundOnCollider;
	public bool playSoundOnSelfDestruct;
	public AudioSource audioSource;
	// Sound Settings
	[Header("Sound Settings")]
	public bool playSound = true;
	public Sounds explosionSound;

	void Start () {
	
	}

	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {

		if (isDestroyed) { 
			return; // already destroyed
		}

		// Run CanDie only if it has the IsPlayer component AND a CanDie component
		if (other.gameObject.GetComponent<CanDie>() != null && other.gameObject.GetComponent<IsPlayer>() != null) {
			// Both early returns leave the whole method, so the tag and collider checks below are
			// skipped for a player too.
			if (ignorePlayer == true) { 
				return; // don't explode on players
			} 
			if (recognizePowerUp && SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(powerUp)) {
				return; // recognizes power up and power up is active - do nothing to player in this case.
			}
			// automatic victory on Power Up?
			if (isDestroyedByPowerUp && SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(powerUp)) {
				if (destructionDelay > 0f) {
					StartCoroutine("destroyDelayed");
				} else {
					if (playSoundOnSelfDestruct) {
						playExplosionSound(true);
					}
					explodeSelf();
				}
					
			} else {
				// ending the game for a player
				CanDie playerCanDie = other.gameObject.GetComponent<CanDie>();
				if (playerCanDie.hasDied() == false) {
					playExplosionSound(false);
					playerCanDie.die();
				}
				// destroy self on fail
				if (destroyOnFail) {
					if (playSoundOnSelfDestruct) {
						playExplosionSound(true);
					}
					explodeSelf();
				}
			}
		}

		// Additional explosion tags for CanDie
		foreach (string tag in explodeAdditionalTags) {
			if (tag == other.tag) {
				CanDie tempCandie = other.GetComponent<CanDie>();
				if (tempCandie != null) {
					if (tempCandie.hasDied() == false) {
						playExplosionSound(false);
						tempCandie.die ();
					}
				}
			}
		}

		// For Colliders and GameObjects
		if (other == explodeOnCollider || other.gameObject.name == explodeOnName || other.gameObject.tag == explodeOnName ) {
			// With playSoundOnCollider the sound plays even when playSound is off; otherwise
			// playSound decides.
			if (playSoundOnCollider) {
				playExplosionSound(true);
			} else {
				playExplosionSound(false);
			}
			explodeSelf();

			CanDie tempCanDie = other.gameObject.GetComponent<CanDie>();
			if (tempCanDie != null) {
				if (tempCanDie.hasDied() == false) {
					// When the other object can die, the explosion sound can play twice in this
					// branch: once above and once here.
					playExplosionSound(false);
					tempCanDie.die();
				}
			}

			if (activateColliderTrigger == true) {
				// A given name overrides the assigned trigger and is looked up on each explosion.
				// If that yields no trigger, the other object's own Trigger_IncreaseTriggerValue
				// is tried and stored in the field.
				if (collisionEffectTriggerByName.Length > 0) {
					collisionEffectTrigger = GameObject.Find(collisionEffectTriggerByName).GetComponent<Trigger_IncreaseTriggerValue>();
				}
				if (collisionEffectTrigger != null) {
					collisionEffectTrigger.run ();
				} else {
					collisionEffectTrigger = other.gameObject.GetComponent<Trigger_IncreaseTriggerValue>();
					if (collisionEffectTrigger != null) {
						collisionEffectTrigger.run ();
					}
				}
			}
		}
	}

	/// <summary>
	/// force bypasses playSound. With an AudioSource the clip is swapped and played on it;
	/// otherwise the sound manager plays it with 0.5f as the second argument.
	/// </summary>
	void playExplosionSound(bool force) {
		if (playSound || force) {
			if (audioSource != null) {
				audioSource.clip = SingletonObject<ManagesSound>.getInstance ().soundFile(explosionSound);
				audioSource.Play ();

			} else {
				SingletonObject<ManagesSound>.getInstance ().playSound(explosionSound,0.5f);
			}		
		}

	}

	/// <summary>
	/// isDestroyed is set first so that later OnTriggerEnter calls return at once; either handler,
	/// both or neither may be assigned.
	/// </summary>
	void explodeSelf() {
		isDestroyed = true;
		if (destructionHandler != null) {
			destructionHandler.enabled = true;
		}
		if (destructionCanDie != null) {
			destructionCanDie.die();
		}
	}
	IEnumerator destroyDelayed() {
		// The sound and destruction wait destructionDelay seconds of scaled time, and come once
		// however often the player entered meanwhile.
		yield return new WaitForSeconds(destructionDelay);
		if (isDestroyed) yield break;
		playExplosionSound(false);
		explodeSelf();
	}
}
