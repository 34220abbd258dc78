/*
 * Jitters a body with random impulses every 0.01 seconds while it stays within max of its starting
 * position. It works with a Rigidbody2D, a Rigidbody or both.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

	public float forceFactor = 0.01f;
	private Rigidbody2D myBody2D;
	private Rigidbody myBody;
	private Vector3 originalPosition;
	public float max = 0.1f;
	private float timeOver;
	private float forceX;
	private float forceY;
	private float forceZ;
	public bool limitVelocity;
	public float maximumVelocity = 1.0f;
	private float updateTime = 0.01f;

	// Use this for initialization
	void Start () {
	
		myBody2D = this.GetComponent<Rigidbody2D>();
		myBody = this.GetComponent<Rigidbody>();
		// The reference position is captured once, at start.
		originalPosition = transform.position;

	}
	
	void Update () {

		timeOver += 1f * Time.deltaTime;
		if (timeOver >= updateTime) {
			UpdateStep ();
			timeOver = 0;
		}
	}

	private void UpdateStep() {

		// Once the body is outside max, no impulses are added until something else brings it back
		// within range.
		if(Vector3.Distance(originalPosition,transform.position) < max) {

			// Integer Random.Range excludes the max, so each force is -2..2 times forceFactor, centred
			// on zero.
			forceX = Random.Range(-2,3);
			forceX = forceX * forceFactor;

			forceY = Random.Range(-2,3);
			forceY = forceY * forceFactor;

			forceZ = Random.Range(-2,3);
			forceZ = forceZ * forceFactor;

			if(myBody2D != null) {
				if(limitVelocity) {
					// When limitVelocity is set, a speed above maximumVelocity is set to zero
					// before the new impulse, not clamped.
					if(Vector2.Distance(new Vector2(0,0),myBody2D.velocity) > maximumVelocity) {
						myBody2D.velocity = new Vector2(0,0);
					}
				}
				myBody2D.AddForce(new Vector2(forceX,forceY),ForceMode2D.Impulse);
			}

			if(myBody != null) {
				if(limitVelocity) {
					if(Vector3.Distance(new Vector3(0,0,0),myBody.velocity) > maximumVelocity) {
						myBody.velocity = new Vector3(0,0,0);
					}
				}

				myBody.AddForce(new Vector3(forceX,forceY,forceZ),ForceMode.Impulse);
			}

		}

	}

}
