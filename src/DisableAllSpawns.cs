/*
 * On scene start, sets allowSpawns to false on every ObjectGenerator found on active objects.
 */
using UnityEngine;

public class DisableAllSpawns : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ObjectGenerator[] generators = FindObjectsOfType(typeof(ObjectGenerator)) as ObjectGenerator[];
		foreach (ObjectGenerator generator in generators) {
			generator.allowSpawns = false;
		}
	}
}
