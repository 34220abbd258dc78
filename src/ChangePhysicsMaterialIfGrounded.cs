/*
 * Every frame, swaps the collider's physics material between the grounded and mid-air materials
 * according to the ground check.
 */
using UnityEngine;

public class ChangePhysicsMaterialIfGrounded : MonoBehaviour {
	public Collider toChange;
	public ChecksGrounded groundCheck;

	public PhysicMaterial groundedMaterial;
	public PhysicMaterial midAirMaterial;


	void Update () {

		if (groundCheck.checkGrounded()) {
			toChange.material = groundedMaterial;
		} else {
			toChange.material = midAirMaterial;
		}

	}
}
