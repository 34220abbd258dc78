/*
 * Runs a one-shot reaction when the object in activatingObject enters this trigger: it can show or
 * hide a target, run a trigger-value increase and make a rigidbody kinematic. After that, every
 * later entry is ignored.
 */
using UnityEngine;

public class ActivateObjectOnTriggerEnter : MonoBehaviour {
	public GameObject target;
	// Increase Trigger Value
	public Trigger_IncreaseTriggerValue triggerValue;
	bool wasTriggered;
	public GameObject activatingObject;


	public Rigidbody targetRigidbody;
	[Header("What to do when triggered?")]
	public bool activate;
	public bool deactivate;
	public bool increaseTriggerValue;
	public bool makeRigidbodyKinematic;
	

	public void OnTriggerEnter (Collider other) {
		if (wasTriggered) {
			return;
		}

		if(other.gameObject == activatingObject) {

			if (activate){
				target.SetActive(true);
			}
			// If both activate and deactivate are set, deactivate runs second, so the target ends
			// up inactive.
			if (deactivate) {
				target.SetActive(false);
			}
			if (increaseTriggerValue) {
				triggerValue.run ();
			}
			if (makeRigidbodyKinematic) {
				targetRigidbody.isKinematic = true;
			}

			wasTriggered = true;
		}
	}
}
