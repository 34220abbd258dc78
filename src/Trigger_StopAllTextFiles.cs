/*
This script is used to finish all scenes of the text file reader.
*/
using UnityEngine;

public class Trigger_StopAllTextFiles : MonoBehaviour {
	
	private TextFileReader readerTarget;

	/// <summary>
	/// This method searches for a text file reader object
	/// and finishes all scenes.
	/// </summary>
	public void run() {
		// Looked up on every run; throws if no object carries the textGenerator tag.
		readerTarget = GameObject.FindGameObjectWithTag("textGenerator").GetComponent<TextFileReader>();
		foreach (TextScene scene in readerTarget.scenes)
		{
			// Marks every scene finished rather than removing them.
			scene.sceneFinished = true;
		}
		readerTarget.loaderVisible = false;
	}
}
