/*
 * Every 0.01 seconds of physics time, shifts the object by forward times speed, a fixed distance
 * per step that is not scaled by time. Movement can depend on an IsTrigger, wait delay seconds
 * before starting and stop after runningTime seconds.
 */
using UnityEngine;

public class MoveForward : MonoBehaviour {

	public float delay;

	public bool useRunningTime;
	public float runningTime;
	public float speed;
	public Vector3 forward;
	public bool leftIsForward;
	public bool rightIsForward;
	public bool forwardIsForward;
	public bool backIsForward;
	public IsTrigger trigger;
	public bool onlyIfFinished;
	public bool notIfTriggered;

	private float timeOver = 0;
	private float updateTime = 0.01f;
	
	void Start () {
	
	}

	void FixedUpdate () {

		if(SingletonObject<ManagesGame>.getInstance().menuIsOpen) {
			return;
		}

		timeOver += 1f * Time.deltaTime;
		if (timeOver >= updateTime) {
			UpdateStep ();
			timeOver = 0;
		}
	}

	private void UpdateStep() {
		// With neither onlyIfFinished nor notIfTriggered set, the object moves only while the
		// trigger is triggered.
		if(trigger != null) {
			if(onlyIfFinished && !trigger.settings.finished) {
				return;
			}

			if(notIfTriggered && trigger.isTriggered) {
				return;
			}

			if(!onlyIfFinished && !notIfTriggered && !trigger.isTriggered) {
				return;
			}
		}

		if(delay > 0) {
			delay -= 1f * Time.deltaTime;
			return;
		}

		if(useRunningTime) {
			if(runningTime <= 0) {
				return;
			}

			runningTime -= 1f * Time.deltaTime;
		}

		// When several direction flags are set, the last one checked wins, so backIsForward takes
		// priority.
		if(leftIsForward) {
			forward = - transform.right;
		}

		if(rightIsForward) {
			forward = transform.right;
		}

		if(forwardIsForward) {
			forward = transform.forward;
		}

		if(backIsForward) {
			forward = - transform.forward;
		}

		Vector3 position = transform.position;

		position += (forward * speed);

		transform.position = position;
	}

}
