using UnityEngine;

public class EnableDestroyAfterTime : MonoBehaviour {
	public float delay;
	public DestroyAfterTime target;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// delay counts down in seconds, then the target is enabled again every frame.
		if (delay <= 0f) {
			target.enabled = true;
		} else {
			delay -= 1f * Time.deltaTime;
		}
	}
}
