using UnityEngine;

public class ChecksGrounded : MonoBehaviour {
	// How far below this transform ground still counts.
	public float groundDistance = 0.6f;

	public bool checkGrounded() {
		return Physics.Raycast(transform.position, Vector3.down, groundDistance);
	}
}
