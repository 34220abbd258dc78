/*
 * Shows or hides this renderer's material from the sliders.roboGui flag. While shown, it tracks
 * sliders.opacity as alpha.
 */
using UnityEngine;

public class roboGui : MonoBehaviour {
	private float alpha = 1f;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Shows only from full transparency, and hides only while alpha equals the stored value,
		// so each toggle fires once.
		if(sliders.roboGui && (GetComponent<Renderer>().material.color.a == 0f))
		{
			GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f*alpha);
		}
		if(!sliders.roboGui && (GetComponent<Renderer>().material.color.a == 1f*alpha))
		{
			GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
		}

		// New opacity is stored first, so this branch runs once per change. Example: opacity 0.3
		// gives alpha 0.3.
		if((alpha != sliders.opacity) && sliders.roboGui)
		{
			alpha = sliders.opacity;
			GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer> ().material.color.r, GetComponent<Renderer> ().material.color.g, GetComponent<Renderer> ().material.color.b, 1f*alpha);
	}
	}


}
