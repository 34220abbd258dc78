/*
 * Every 0.05 seconds of physics time, this renderer mirrors a tracked object's renderer. It copies
 * the tracked renderer's enabled state and, unless onlyRenderer is set, takes on its shared
 * material.
 */
using UnityEngine;

public class adaptColor : MonoBehaviour {

	[SerializeField]
	private GameObject objectToTrack;
	public bool onlyRenderer;
	private Renderer myRenderer;
	private Color colorToTrack;
	private Renderer rendererToTrack;
	private Material materialToTrack;

	private float timeOver;
	private float updateTime = 0.05f;
	
	void Start () {
		myRenderer = GetComponent<Renderer>();
		rendererToTrack = objectToTrack.GetComponent<Renderer>();
	}

	private void UpdateStep () {
		colorToTrack = rendererToTrack.sharedMaterial.color;
		materialToTrack = rendererToTrack.sharedMaterial;

		if(!onlyRenderer && myRenderer.sharedMaterial == rendererToTrack.sharedMaterial) {
			myRenderer.sharedMaterial.color = colorToTrack;
		}

		if(!onlyRenderer) {
			myRenderer.sharedMaterial = materialToTrack;
		}
		
		myRenderer.enabled = rendererToTrack.enabled;
	}
	
	void FixedUpdate() {
		// The timer resets to zero, so any time past 0.05 is dropped rather than carried into the
		// next cycle.
		timeOver += 1f * Time.deltaTime;
		if (timeOver >= updateTime) {
			UpdateStep ();
			timeOver = 0;
		}
		
	}
}
