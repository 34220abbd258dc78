using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

/// <summary>
/// Plays music, ambient and effects. Clips are listed in the order of the Music, Sounds and
/// Ambient values. Queued tracks follow the current one when it ends.
/// </summary>
public class ManagesSound : SingletonObject<ManagesSound> {
	public AudioSource musicSource;
	public AudioSource ambientSource;
	public AudioSource[] soundSources;
	public AudioMixer mainMix;

	public AudioClip[] musicFiles;
	public AudioClip[] soundFiles;
	public AudioClip[] ambientFiles;

	public Music currentMusic = Music.NONE;
	public Music originalMusic = Music.NONE;
	public float originalLevel;
	public float musicVolumeMax = 1f;
	public bool forceNoLoop;
	public bool pauseQueue;

	// Mixer parameter per AudioSources value (MUSIC, FX, AMBIENT, MAIN), attenuation in dB.
	static readonly string[] mixerParameters = { "MyExposedParam", "MyExposedParam 3", "MyExposedParam 1", "MyExposedParam 2" };
	const float mixerMinimum = -80f;
	const float mixerMaximum = 0f;

	Queue<KeyValuePair<Music, float>> musicQueue = new Queue<KeyValuePair<Music, float>>();

	protected override void OnUpdate() {
		if (musicQueue.Count > 0 && !pauseQueue && !musicSource.isPlaying && !SingletonObject<ManagesGame>.getInstance().menuIsOpen) {
			KeyValuePair<Music, float> next = musicQueue.Dequeue();
			startMusic(next.Key, next.Value);
		}
	}

	AudioClip clip(AudioClip[] files, int index) {
		return (index < files.Length) ? files[index] : null;
	}

	void play(AudioSource source, AudioClip file, float volume, bool loop) {
		source.Stop();
		source.clip = file;
		source.volume = volume;
		source.loop = loop;
		if (file != null) source.Play();
	}

	public AudioClip soundFile(Sounds sound) {
		return clip(soundFiles, (int)sound);
	}

	// Uses a free effect source, or the first one when all are busy.
	public void playSound(Sounds sound, float level) {
		AudioSource source = soundSources[0];
		foreach (AudioSource candidate in soundSources) {
			if (!candidate.isPlaying) {
				source = candidate;
				break;
			}
		}
		play(source, soundFile(sound), level, false);
	}

	// Replaces the current track and drops the queue. Music.NONE stops the music.
	public void playMusic(Music music, float level) {
		musicQueue.Clear();
		startMusic(music, level);
	}

	void startMusic(Music music, float level) {
		currentMusic = music;
		play(musicSource, (music == Music.NONE) ? null : clip(musicFiles, (int)music), Mathf.Clamp(level, 0f, musicVolumeMax), !forceNoLoop && musicQueue.Count == 0);
	}

	// The current track stops looping so that the queue can follow it.
	public void queueMusic(Music music, float level) {
		musicQueue.Enqueue(new KeyValuePair<Music, float>(music, level));
		musicSource.loop = false;
	}

	public void setAmbient(Ambient ambient, float level) {
		AudioClip file = clip(ambientFiles, (int)ambient);
		if (ambientSource.clip == file && ambientSource.isPlaying) {
			ambientSource.volume = level;
		} else {
			play(ambientSource, file, level, true);
		}
	}

	// MAIN covers all sources; its current volume is the music's.
	AudioSource[] sources(AudioSources source) {
		if (source == AudioSources.MUSIC) return new AudioSource[] { musicSource };
		if (source == AudioSources.AMBIENT) return new AudioSource[] { ambientSource };
		if (source == AudioSources.FX) return soundSources;
		List<AudioSource> all = new List<AudioSource> { musicSource, ambientSource };
		all.AddRange(soundSources);
		return all.ToArray();
	}

	public float currentVolume(AudioSources source) {
		return sources(source)[0].volume;
	}

	// Kept between 0 and 1; music at most musicVolumeMax.
	public void setVolumeLevel(AudioSources source, float level) {
		float ceiling = (source == AudioSources.MUSIC) ? musicVolumeMax : 1f;
		foreach (AudioSource s in sources(source)) {
			s.volume = Mathf.Clamp(level, 0f, ceiling);
		}
	}

	public void decreaseVolumeLevel(AudioSources source, float amount) {
		setVolumeLevel(source, currentVolume(source) - amount);
	}

	public void changeMixerVolumeLevel(AudioSources source, float dB) {
		float value;
		mainMix.GetFloat(mixerParameters[(int)source], out value);
		mainMix.SetFloat(mixerParameters[(int)source], Mathf.Clamp(value + dB, mixerMinimum, mixerMaximum));
	}

	// -80 dB is 0 %, 0 dB is 100 %.
	public int getHumanReadableVolume(AudioSources source) {
		float value;
		mainMix.GetFloat(mixerParameters[(int)source], out value);
		return (int)System.Math.Round((value - mixerMinimum) / (mixerMaximum - mixerMinimum) * 100f);
	}
}
