/*
 * Polls the power-up manager about twenty times a second and uses a list of per-power-up settings
 * to drive the player's hair colour, material, particle effects and extra objects. Each setting
 * keeps its own isActive flag, so entry and exit actions run only when that power-up changes
 * state. activePowerUps counts the power-ups that are on in the current pass. When none are on,
 * the hair visibility, the default colour and the original material are restored. resetParticles
 * restarts the effects of the power-ups that are currently active.
 */
using UnityEngine;

// This is a composite for color change depending on the power up
public class ChangeHairColorAccordingPowerUp : MonoBehaviour {
	public Color defaultColor;
	public HasParticleHair body;
	public PowerUpToColor[] colorSettings;
	public Material originalMaterial;

	int activePowerUps;

	float timeOver;
	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime is the fixed step. With a 0.02 s step the counter reaches
	/// 0.05 on the third call, so a pass runs about every 0.06 s, and the leftover time is dropped
	/// on reset.
	/// </summary>
	float updateTime = 0.05f; // 20 Hz Update

	void FixedUpdate () {
		timeOver += 1f * Time.deltaTime;

		if (timeOver >= updateTime) {
			UpdateStep();
			timeOver = 0f;
		}
	}

	void UpdateStep() {
		// The whole pass waits until the player manager has a mesh renderer, because the restore
		// step at the end reads it.
		if (SingletonObject<ManagesPlayer>.getInstance ().playerMeshRenderer == null) {
			return;
		}
		// This is recounted from zero on each pass. Only the first and third branches below add to
		// it, so a power-up that has just ended does not count.
		activePowerUps = 0;


		foreach (PowerUpToColor setting in colorSettings) {

			// When the power up is active and it wasn't active before
			if (SingletonObject<ManagesPowerUps>.getInstance ().isPowerUpActive (setting.type) && !setting.isActive) {
				// If several power-ups switch on in the same pass, the last one in colorSettings
				// order sets the colour.
				body.currentColor = setting.color;


				if (setting.turnOffRealHair) {
					body.isHairActive = false;
				}

				if (setting.changePlayerMaterial != null) {
					SingletonObject<ManagesPlayer>.getInstance ().playerMesh.GetComponent<Renderer> ().sharedMaterial = setting.changePlayerMaterial;
				}

				foreach (ParticleSystem system in setting.particleEffects) {
					SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(system,true);
				}

				foreach (GameObject toActivate in setting.activateGameObjects) {
					toActivate.SetActive(true);
				}


				setting.isActive = true;
				activePowerUps++;

				// When the power up is NOT active anymore, but was active before
			} else if (!SingletonObject<ManagesPowerUps>.getInstance ().isPowerUpActive (setting.type) && setting.isActive) {
				// Each emitOnExit system fires a single burst of emitOnExitStrength particles as
				// the power-up ends, apart from turning off the looping effects.
				foreach (ParticleSystem system in setting.emitOnExit) {
					system.Emit (setting.emitOnExitStrength);
				}

				foreach (ParticleSystem system in setting.particleEffects) {
					SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(system,false);
				}

				foreach (GameObject toActivate in setting.activateGameObjects) {
					toActivate.SetActive(false);
				}

				setting.isActive = false;

				// when the power up is active and was active before
			} else if (SingletonObject<ManagesPowerUps>.getInstance ().isPowerUpActive (setting.type) && setting.isActive) {
				activePowerUps++;
			}
		}

		// Hair comes back on unless forceNoHair is set; this also undoes turnOffRealHair once
		// every power-up has ended.
		if (activePowerUps == 0) {
			if (body.forceNoHair == false) {
				
				body.isHairActive = true;
			} else {
				body.isHairActive = false;

			}

			body.currentColor = defaultColor;


			if (SingletonObject<ManagesPlayer>.getInstance ().playerMeshRenderer.sharedMaterial != originalMaterial) {
				SingletonObject<ManagesPlayer>.getInstance ().playerMeshRenderer.sharedMaterial = originalMaterial;

			}
		}
	}
	// Clear all active particle effects
	public void resetParticles() {
		foreach (PowerUpToColor setting in colorSettings) {
			if (SingletonObject<ManagesPowerUps>.getInstance ().isPowerUpActive (setting.type)) {
				foreach (ParticleSystem system in setting.particleEffects) {
					system.Clear ();
					// Clear, then Simulate with restart, then Play restarts each effect of an
					// active power-up from an empty state.
					system.Simulate (0f, true, true);
					system.Play ();
				}
			}
		}
	}
}

/// <summary>
/// Holds per-power-up settings edited in the inspector. isActive is runtime state written by
/// UpdateStep and records whether the entry actions have already run.
/// </summary>
[System.Serializable]
public class PowerUpToColor {
	public PowerUpTypes type;
	public Color color;
	public bool turnOffRealHair;
	public ParticleSystem[] particleEffects;

	public Material changePlayerMaterial;
	public GameObject[] activateGameObjects;
	public bool isActive;
	public ParticleSystem[] emitOnExit;
	public int emitOnExitStrength;
}
