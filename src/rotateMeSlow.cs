/*
 * Spins the object about its local z axis, more slowly for a larger x scale, and pauses while the
 * menu is open.
 */
using UnityEngine;

public class rotateMeSlow : MonoBehaviour {

	public float rotationSpeed = 6f;
	
	void Start () {
	
	}
	
	void Update () {
		if(SingletonObject<ManagesGame>.getInstance().menuIsOpen) {
			return;
		}
			
			transform.Rotate(new Vector3(0,0,(rotationSpeed / transform.localScale.x) * 2 * Time.deltaTime));
	}
}
