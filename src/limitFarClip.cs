/*
 * Start has an empty body, so this component has no effect.
 */
using UnityEngine;

public class LimitFarClip : MonoBehaviour {

	public void Start () {
	}

}
