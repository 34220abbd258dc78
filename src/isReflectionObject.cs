/*
 * Deactivates the object at start, or on any later frame, once reflections are disabled in the
 * game settings.
 */
using UnityEngine;

public class IsReflectionObject : MonoBehaviour {

	void Start () {
		if(SingletonObject<ManagesGame>.getInstance().gameSettings.reflectionsDisabled) {
			this.gameObject.SetActive(false);
		}
	}
	
	void Update () {
		if(SingletonObject<ManagesGame>.getInstance().gameSettings.reflectionsDisabled) {
			this.gameObject.SetActive(false);
		}
	}

}
