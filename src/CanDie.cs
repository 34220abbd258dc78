using UnityEngine;
using System.Collections;

/// <summary>
/// Dying hides the body. With a positive respawnDelay it comes back after that many seconds, at
/// respawnPosition when one is set.
/// </summary>
public class CanDie : MonoBehaviour {
	public bool isDead;
	public Transform respawnPosition;
	public float respawnDelay;
	public float respawnTime;

	public bool hasDied() {
		return isDead;
	}

	public void die() {
		isDead = true;
		toggleVisibility(false);
		if (respawnDelay > 0f) {
			StopCoroutine("respawn");
			StartCoroutine("respawn");
		}
	}

	IEnumerator respawn() {
		yield return new WaitForSeconds(respawnDelay);
		// Something else (a teleport) may have brought it back already.
		if (!isDead) yield break;
		if (respawnPosition != null) {
			transform.position = respawnPosition.position;
		}
		isDead = false;
		toggleVisibility(true);
		respawnTime = Time.realtimeSinceStartup;
		if (GetComponent<IsPlayer>() != null) {
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			SingletonObject<ManagesCamera>.getInstance().reset();
			if (SingletonObject<ManagesPlayer>.getInstance().hairColorModule != null) {
				SingletonObject<ManagesPlayer>.getInstance().hairColorModule.resetParticles();
			}
		}
	}

	// Switches the renderers of this object and all its children.
	public void toggleVisibility(bool visible) {
		setRenderers(transform, visible);
	}

	void setRenderers(Transform part, bool visible) {
		Renderer renderer = part.GetComponent<Renderer>();
		if (renderer != null) {
			renderer.enabled = visible;
		}
		for (int i = 0; i < part.childCount; i++) {
			setRenderers(part.GetChild(i), visible);
		}
	}
}
