/*
 * At start, copies the start colour of the particle system on the object tagged positionMarker
 * onto this object's own particle system.
 */
using UnityEngine;

public class adaptGroundMarkerColor : MonoBehaviour {
	public void Start () {
		ParticleSystem groundMarker = GameObject.FindWithTag("positionMarker").GetComponent<ParticleSystem>();
		ParticleSystem thisSystem = this.GetComponent<ParticleSystem>();

		if(thisSystem != null && groundMarker != null) {
			// MainModule is a struct that refers to its particle system, so setting startColor
			// through the local copy changes the system itself.
			ParticleSystem.MainModule thisSystemMain = thisSystem.main;
			ParticleSystem.MainModule markerMain = groundMarker.main;
			thisSystemMain.startColor = markerMain.startColor;

		}
	}
}
