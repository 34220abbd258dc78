/*
This script is used to trigger sound.
*/
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a sound once per entry, optionally with a delay, and can play exitSound on leaving.
/// </summary>
public class Trigger_PlaySounds : MonoBehaviour {
	
	// the sound to be played
	public Sounds sound;
	
	// the level, by which the sound will be played
	[Range(0.0f, 1.0f)]
	public float level = 1.0f;
	
	// the delay before the sound starts playing
	public float delay;
	
	// trigger the sound again, on exit
	public bool playOnExit;
	
	// trigger the following sound, on exit
	public Sounds exitSound;
	
	// state of activation
	private bool wasActivated;
	
	// this method plays the sound
	public void run()
	{
		// Ignores repeated entries until leave() resets the state.
		if (!this.wasActivated)
		{
			if (this.delay > 0)
			{
				this.StartCoroutine("playWithDelay", this.delay);
			}
			else
			{
				SingletonObject<ManagesSound>.getInstance().playSound(this.sound, this.level);
			}
			this.wasActivated = true;	
		}
	}
	
	// this method resets the state of activation
	public void leave()
	{
		// The exit sound plays only after a run(), so a leave without an entry stays silent.
		if (this.wasActivated)
		{
			if (this.playOnExit)
			{
				// The exit sound uses the same level as the entry sound.
				SingletonObject<ManagesSound>.getInstance().playSound(this.exitSound, this.level);
			}
			this.wasActivated = false;
		}
	}
	
	// this method plays the sound after the specified delay has passed
	private IEnumerator playWithDelay(float seconds) {
		yield return new WaitForSeconds(seconds);
		SingletonObject<ManagesSound>.getInstance().playSound(this.sound, this.level);
	}
}
