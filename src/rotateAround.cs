/*
 * Every 0.01 seconds of physics time, turns the object speed degrees around the rotate axis
 * through its own position. With changeDirection set, the rotation may reverse after each step.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {

	public Vector3 rotate;

	public bool rotateLocal;

	public float speed;

	public bool changeDirection;

	[Range(0,100)]
	public int changeOnRandomChance;
	private int lastRoll;

	private float timeOver = 0;
	private float updateTime = 0.01f;
	
	void Start () {
		// The axis is converted to world space once, at start, so later turns of the object do not
		// change it.
		if(rotateLocal) {
			rotate = this.transform.TransformDirection(rotate);
		}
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

	private void UpdateStep(){
		transform.RotateAround(transform.position, rotate, speed);

		if(changeDirection) {
			lastRoll = Random.Range(0,100);
			// The roll lies from 0 to 99, so the chance is changeOnRandomChance percent per step:
			// 0 never reverses, 100 always does.
			if(lastRoll < changeOnRandomChance) {
				speed = -speed;
			}
		}

	}

}
