/*
This script is used to change the fade colors of the scene.
*/
using UnityEngine;

public class Trigger_changeFadeColor : MonoBehaviour {
	
	// the new fade color
	public Color newFadeColor;
	
	// the new black pixel to use
	public Texture2D newBlackPixel;
	
	// change the fade color with the new value
	public void run()
	{
		// Missing text generator only logs; the colour and pixel stay unchanged.
		GameObject textObject = GameObject.FindGameObjectWithTag("textGenerator");
		if (textObject != null)
		{
			textObject.GetComponent<TextFileReader>().blackPixelColor = this.newFadeColor;
			textObject.GetComponent<TextFileReader>().blackPixel = this.newBlackPixel;
		}
		else
		{
			Debug.Log("No Text-Generator found.");
		}
	}
}
