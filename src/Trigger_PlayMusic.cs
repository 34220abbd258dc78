/*
This script is used to trigger the change of the current music.
*/
using UnityEngine;
using System.Collections;

public class Trigger_PlayMusic : MonoBehaviour {
	
	/// <summary>
	/// This script holds the structure of the music to be played
	/// as part of a queue
	/// </summary>
	[System.Serializable]
	public class MusicQueue {
		// the music object
		public Music music;
		
		
		// a value to override the volume with
		public float level;
	}
	
	// this level will be the denominator for the fade-in
	public float fadingSpeed = 0.1f;
	
	// set this true, if the trigger can only be activated once.
	public bool runOnce = true;
	
	// the music will be changed to this new music
	public Music music;
	
	// use random the new music from the queue
	public bool useRandomQueueMusic;
	
	// randomize the queue
	public bool randomizeQueue;
	
	// stop the music instead of playing the new music
	public bool stopMusicInstead;
	
	// fade in and out during trigger event
	public bool fade;
	
	// restore the previous music
	public bool restoreOriginal;
	
	// this can be used to forcefully re-play the same music
	// by default, it won't be re-played in case the same
	// music was selected.
	public bool forceSameMusic;
	
	// stop looping, each run
	public bool forceStopLooping;
	
	// allow looping, each run
	public bool removeLoopingLock;

	// the level, by which the new music will played
	public float level = 1.0f;

	// the delay before the new music starts playing
	public float delay;
	
	// the queue of musics, that will be played coherently
	public MusicQueue[] musicQueue;
	
	// state of activation
	private bool wasActivated;
	
	// restore original music, instead of original sound
	private bool fadeInOriginalInstead;
	
	/// <summary>
	/// Sets the new music track
	/// </summary>
	public void run()
	{
		// Guards against re-running; with runOnce it stays set until leave() restores the
		// original.
		if (!this.wasActivated)
		{
			// Skips everything, including the queue, when the requested track already plays,
			// unless forceSameMusic is set.
			if (
				SingletonObject<ManagesSound>.getInstance().currentMusic 
				== this.music && ! this.forceSameMusic
			)
			{
				return;
			}
			
			// Fisher-Yates shuffle in place; each index swaps with a random one at or after it, so
			// the shuffled order persists for later runs.
			if (this.randomizeQueue)
			{
				for (int i = 0; i < this.musicQueue.Length; i++)
				{
					MusicQueue temp = this.musicQueue[i];
					int randomIndex = Random.Range(i, this.musicQueue.Length);
					this.musicQueue[i] = this.musicQueue[randomIndex];
					this.musicQueue[randomIndex] = temp;
				}
			}
			// Remembers the current track and volume before changing anything, so leave() can
			// restore them.
			SingletonObject<ManagesSound>.getInstance().originalMusic = SingletonObject<ManagesSound>.getInstance().currentMusic;
			SingletonObject<ManagesSound>.getInstance().originalLevel = SingletonObject<ManagesSound>.getInstance().currentVolume(AudioSources.MUSIC);
			
			if (this.forceStopLooping)
			{
				SingletonObject<ManagesSound>.getInstance().forceNoLoop = true;
			}
			// Checked after forceStopLooping, so when both flags are set looping ends up allowed.
			if (this.removeLoopingLock)
			{
				SingletonObject<ManagesSound>.getInstance().forceNoLoop = false;
			}
			
			// With a delay, withDelay decides between play, fade and stop once the wait is over.
			if (this.delay > 0)
			{
				this.StartCoroutine("withDelay");
			}
			else if (! this.stopMusicInstead || this.fade)
			{
				if (this.fade)
				{
					this.StartCoroutine("fadeOutMusic");
				}
				else
				{
					this.playMusic(this.music, this.level);
					this.addQueue();
				}
			}
			else
			{
				// Stopping is done by playing the configured track at volume zero.
				SingletonObject<ManagesSound>.getInstance().playMusic(this.music, 0f);
			}
			
			// Set even when the change is delayed or fading, blocking further runs until leave().
			this.wasActivated = true;	
		}
	}
	
	/// <summary>
	/// Plays another track, depending on the the trigger options
	/// </summary>
	/// <param name="music">Music.</param>
	/// <param name="level">Level.</param>
	public void playMusic(Music music, float level)
	{
		// Track and level are drawn from two independent random entries, so they may come from
		// different queue items. A level of zero is kept, which the fade path relies on to start
		// silent.
		if (this.useRandomQueueMusic)
		{
			// Throws if the queue is empty while useRandomQueueMusic is set.
			music = this.musicQueue[Random.Range(0, this.musicQueue.Length)].music;
			if (level != 0f)
			{
				level = this.musicQueue[Random.Range(0, this.musicQueue.Length)].level;
			}
		}
		SingletonObject<ManagesSound>.getInstance().playMusic(music, level);
	}
	
	/// <summary>
	/// Add a queue of music.
	/// </summary>
	public void addQueue()
	{
		// Queues every entry in array order, after the shuffle if randomizeQueue is set.
		if (this.musicQueue.Length > 0)
		{
			for (int i = 0; i < this.musicQueue.Length; i++)
			{
				SingletonObject<ManagesSound>.getInstance()
										   .queueMusic(
					this.musicQueue[i].music, 
					this.musicQueue[i].level
				);
			}
		}
	}
	
	/// <summary>
	/// Reset the original music.
	/// </summary>
	public void leave()
	{
		// Without runOnce the trigger is re-armed on every exit.
		if (! this.runOnce)
		{
			this.wasActivated = false;	
		}
		if (this.restoreOriginal)
		{
			if (this.fade)
			{
				// Makes the running fade-out switch to the remembered original track instead of
				// this trigger's music.
				this.fadeInOriginalInstead = true;
				// Stops any fade in progress so two fade loops cannot fight over the volume.
				this.StopAllCoroutines();
				this.StartCoroutine("fadeOutMusic");
			}
			else
			{
				SingletonObject<ManagesSound>.getInstance().playMusic(
					SingletonObject<ManagesSound>.getInstance().originalMusic,
					SingletonObject<ManagesSound>.getInstance().originalLevel
				);
			}
			// Restoring always re-arms the trigger, even with runOnce set.
			this.wasActivated = false;	
		}
	}
	
	/// <summary>
	/// Change the music after a the defined delay
	/// </summary>
	/// <returns>The delay.</returns>
	private IEnumerator withDelay() {
		// Uses the field rather than a parameter, so changing delay during the wait changes the
		// wait.
		yield return new WaitForSeconds(this.delay);
		if (! this.stopMusicInstead)
		{
			if (this.fade)
			{
				this.StartCoroutine("fadeOutMusic");
			}
			else
			{
				this.playMusic(this.music, this.level);
				this.addQueue();
			}
		}
		else
		{
			SingletonObject<ManagesSound>.getInstance().playMusic(this.music, 0f);
		}
	}
	
	/// <summary>
	/// Fades the current music out.
	/// </summary>
	/// <returns>The music.</returns>
	private IEnumerator fadeOutMusic() {
		// Each step waits 0.1 s and lowers the volume by fadingSpeed; at 1.0 and 0.1 the fade-out
		// takes about ten steps, roughly one second.
		yield return new WaitForSeconds(0.1f);
		// Holds the queue so it does not advance while the volume is at or near zero.
		SingletonObject<ManagesSound>.getInstance().pauseQueue = true;
		SingletonObject<ManagesSound>.getInstance().decreaseVolumeLevel(
			AudioSources.MUSIC, 
			this.fadingSpeed
		);
		// Only when silent is the new track started at level 0, then faded in. If stopMusicInstead
		// is set it stays silent and the queue stays paused.
		if (SingletonObject<ManagesSound>.getInstance().currentVolume(AudioSources.MUSIC) <= 0)
		{
			if (! this.stopMusicInstead)
			{
				if (! this.fadeInOriginalInstead)
				{
					this.playMusic(this.music, 0f);
					
				}
				else
				{
					SingletonObject<ManagesSound>.getInstance().playMusic(
						SingletonObject<ManagesSound>.getInstance().originalMusic,
						0f
					);
					this.fadeInOriginalInstead = false;
				}
				this.addQueue();
				this.StartCoroutine("fadeInMusic");
			}
		}
		else
		{
			// Re-launches itself for the next step instead of looping inside one coroutine.
			this.StartCoroutine("fadeOutMusic");
		}
	}
	
	/// <summary>
	/// Fades the music in.
	/// </summary>
	/// <returns>The music in.</returns>
	private IEnumerator fadeInMusic() {
		yield return new WaitForSeconds(0.1f);
		SingletonObject<ManagesSound>.getInstance()
									 .decreaseVolumeLevel(
									 	AudioSources.MUSIC,
									 	-this.fadingSpeed
									 );
		// Fade-in ends at whichever it reaches first, musicVolumeMax or this.level, then clamps
		// and resumes the queue.
		if (SingletonObject<ManagesSound>.getInstance().currentVolume(
				AudioSources.MUSIC
			) >= SingletonObject<ManagesSound>.getInstance().musicVolumeMax)
		{
			SingletonObject<ManagesSound>.getInstance().setVolumeLevel(
				AudioSources.MUSIC,
				SingletonObject<ManagesSound>.getInstance().musicVolumeMax
			);
			SingletonObject<ManagesSound>.getInstance().pauseQueue = false;
		}
		else if (SingletonObject<ManagesSound>.getInstance().currentVolume(
				AudioSources.MUSIC
			) >= this.level)
		{
			SingletonObject<ManagesSound>.getInstance().setVolumeLevel(
				AudioSources.MUSIC,
				this.level
			);
			SingletonObject<ManagesSound>.getInstance().pauseQueue = false;
			SingletonObject<ManagesSound>.getInstance().pauseQueue = false;
		}
		else
		{
			this.StartCoroutine("fadeInMusic");
		}
	}
}
