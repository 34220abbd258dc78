/*
 * Quits the application as soon as this component starts.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour {
	void Start () {
		Application.Quit ();
	}
}
