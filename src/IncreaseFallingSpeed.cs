using UnityEngine;

/// <summary>
/// Adds a downward pull that grows by strengthIncrease per second while the body falls.
/// </summary>
public class IncreaseFallingSpeed : MonoBehaviour {
	public float actualStrength;
	public float maximumStrength = 20f;
	public float strengthIncrease = 10f;

	Rigidbody body;

	void Start() {
		body = GetComponent<Rigidbody>();
	}

	void FixedUpdate() {
		if (body.velocity.y < 0f) {
			actualStrength = Mathf.Min(actualStrength + strengthIncrease * Time.deltaTime, maximumStrength);
		}
		body.AddForce(Vector3.down * actualStrength * body.mass);
	}

	public void resetStrength() {
		actualStrength = 0f;
	}
}
