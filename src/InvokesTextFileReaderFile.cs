/*
 * Adds text scenes to the TextFileReader tagged "textGenerator", either at start or when a player
 * enters the trigger, optionally after a delay. Objects listed as duplicates count as one group.
 * Scenes are added only while none of the group's scenes is in the reader yet, and a one-shot
 * trigger marks every group member finished.
 */
using UnityEngine;
using System.Collections;
using System;

public class InvokesTextFileReaderFile : MonoBehaviour {

	public TextScene scene;
	public TextScene[] scenes;

	public TextFileReader readerTarget;

	public bool needsTrigger;
	public int delay;

	public bool destroyOnContact;
	public GameObject[] duplicates;

	public bool finished;

	void addToReader() {
		int missingScenes = 0;
		for (int j = 0; j < duplicates.Length; j++) {
			TextScene dupliScene = duplicates [j].GetComponent<InvokesTextFileReaderFile> ().scene;
			if (readerTarget.scenes.IndexOf (dupliScene) == -1) {
				missingScenes++;
			}
		}
		if (readerTarget.scenes.IndexOf (scene) == -1)
			missingScenes++;

		// Adds only if every checked scene is absent. With two duplicates, missingScenes must
		// reach 3, so one scene already in the reader blocks the whole group.
		if (missingScenes == (duplicates.Length + 1)) {
			// A filled scenes array takes precedence, and the single scene is then not added.
			if (scenes.Length > 0) {
				for (int i = 0; i < scenes.Length; i++) {
					readerTarget.scenes.Add (scenes [i]);
				}
			} else {
				if (scene != null) {
					readerTarget.scenes.Add (scene);
				}
			}
		}
	}

	void Start () {
		readerTarget = GameObject.FindGameObjectWithTag ("textGenerator").GetComponent <TextFileReader> ();
		if (finished) {
			return;
		}
		if (!needsTrigger) {
			if (delay > 0) {
				StartCoroutine (addWithDelay (delay));
			} else {
				addToReader ();
			}
			if (destroyOnContact) {
				destroy ();
			}
		}
	}

	void destroy(){
		finished = true;
		for (int i = 0; i < duplicates.Length; i++) {
			InvokesTextFileReaderFile temp = duplicates [i].GetComponent<InvokesTextFileReaderFile> ();
			temp.finished = true;
		}
	}

	void OnTriggerEnter (Collider other){
		if (finished) {
			return;
		}
		IsPlayer player = other.GetComponent<IsPlayer>();
		if (needsTrigger && player) {
			if (delay > 0) {
				StartCoroutine (addWithDelay (delay));
			} else {
				addToReader ();
			}
			// This runs immediately, even while a delayed add is pending, so that coroutine still
			// adds its scenes later.
			if (destroyOnContact) {
				destroy();
			}
		}
	}
	IEnumerator addWithDelay (float seconds){
		yield return new WaitForSeconds (seconds);
		addToReader ();
		StopAllCoroutines ();
	}
}
