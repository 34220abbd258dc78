/*
 * Each frame, resets the chosen x, y or z component of the local rotation to its starting value.
 * These are quaternion components, not Euler angles, and w is left unchanged.
 */
using UnityEngine;

public class FixedRotation : MonoBehaviour {

	public bool fixX;
	public bool fixY;
	public bool fixZ;

	private float x;
	private float y;
	private float z;

	private Quaternion rotation;

	void Start () {
		x = this.gameObject.transform.localRotation.x;
		y = this.gameObject.transform.localRotation.y;
		z = this.gameObject.transform.localRotation.z;
	}

	void Update () {
		rotation = this.gameObject.transform.localRotation;

		if(fixX) {
			rotation.x = x;
		}

		if(fixY) {
			rotation.y = y;
		}

		if(fixZ) {
			rotation.z = z;
		}

		this.gameObject.transform.localRotation = rotation;

	}

}
