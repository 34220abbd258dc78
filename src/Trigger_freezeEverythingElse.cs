/*
This script is used to freeze the current scene.
*/
using UnityEngine;

/// <summary>
/// Freezes the scene, sparing the player and camera; nothing here undoes it.
/// </summary>
public class Trigger_freezeEverythingElse : MonoBehaviour {
	// keep hostile AI active
	public bool keepAIHostility;

	/// <summary>
	/// Freeze all stuff in the current scene.
	/// </summary>
	public void run() {
		
		// disable hostile AI
		if (!this.keepAIHostility) {
			SingletonObject<ManagesGame>.getInstance().noHostileAI = true;
		}
		
		// make all Rigidbodies kinematic
		Rigidbody[] objects = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
		foreach (Rigidbody body in objects) {
			// Only bodies that were non-kinematic are changed, but which ones were frozen is not
			// recorded.
			if (
				!body.isKinematic 
				&& body.tag != "CameraCarrier" 
				&& body.tag != "Player"
			) {
				body.isKinematic = true;
			}
		}
		
		// pause all particle systems
		ParticleSystem[] particles = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];
		foreach(ParticleSystem particle in particles) {
			// Only playing systems pause, so stopped systems stay stopped.
			if (particle.isPlaying) {
				particle.Pause();
			}
		}
		
		// turn off all animations
		Animator[] animations = FindObjectsOfType(typeof(Animator)) as Animator[];
		foreach (Animator animation in animations) {
			// Speed zero freezes animators in place; the main character is excluded by tag.
			if (animation.tag != "mainCharacter") {
				animation.speed = 0;
			}
		}
		
		// turn off all scripts that rotate the object
		RotateAround[] rotators = FindObjectsOfType(typeof (RotateAround)) as RotateAround[];
		foreach (RotateAround rotator in rotators) {
			rotator.enabled = false;
		}
	}
}
