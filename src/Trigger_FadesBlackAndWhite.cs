/*
 * Tells the text generator to fade its background to black or to white, either at once or after
 * delay seconds.
 */
using UnityEngine;
using System.Collections;

public class Trigger_FadesBlackAndWhite : MonoBehaviour {

	public bool fadeOut;
	public bool fadeIn;
	public float delay;
	GameObject fileReaderObject;
	TextFileReader fileReader;



	public void run(){
		fileReader = SingletonObject<ManagesGame>.getInstance().textGenerator;
		if (delay > 0)
			StartCoroutine("runWithDelay");
		else
			fade ();
	}

	IEnumerator runWithDelay() {
		yield return new WaitForSeconds(delay); 
		fade ();
	}

	void fade(){
		fileReader = SingletonObject<ManagesGame>.getInstance().textGenerator;
		if(fadeOut){
			fileReader.fadeToWhite = false;
			fileReader.fadeToBlack = true;
			fileReader.fadeBackground = true;
		}
		// When both flags are set this block runs last, so the fade to white wins.
		if(fadeIn){
			fileReader.fadeToWhite = true;
			fileReader.fadeToBlack = false;
			fileReader.fadeBackground = true;
		}
	}

}
