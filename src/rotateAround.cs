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
		if(rotateLocal) {
			// The axis is converted to world space once, so later turns of this object do not
			// change it.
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
			// Reversal needs an exact match, a 1 in 100 chance per step. A value of 100 never
			// matches.
			if(lastRoll == changeOnRandomChance) {
				speed = -speed;
			}
		}

	}

}
