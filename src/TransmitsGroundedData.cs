/*
 * Each frame, copies the ground check's result into the Animator bool parameter named by
 * groundedRepresentation.
 */
using UnityEngine;

public class TransmitsGroundedData : MonoBehaviour {
	public ChecksGrounded groundCheck;
	public Animator transmitTarget;
	public string groundedRepresentation;
	void Update () {

		transmitTarget.SetBool(groundedRepresentation,groundCheck.checkGrounded());

	}
}
