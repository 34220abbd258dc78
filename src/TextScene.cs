using UnityEngine;
using System;

/// <summary>
/// One scene queued on the TextFileReader: its text, how it is shown, and what runs when it ends.
/// </summary>
[Serializable]
public class TextScene {
	public TextAsset inputFile;
	// Used instead of inputFile when not empty.
	public string text;
	public Speakers speaker;
	public Font TextFont;
	// (0,0,0,0) keeps the reader's colour.
	public Color TextColor;
	public Transform changeCameraTarget;

	public bool autoRead;
	public bool reading;
	public bool sceneFinished;
	public bool skip;
	public bool notSkippable;
	public bool waitUntilContinue;
	public bool restrictsMovement;
	public bool restrictsAbilities;
	public bool transforms;
	public bool activateShadow;
	public bool deactivateShadow;
	public bool removeShadow;
	public bool drawTwice;
	public bool unlockFirstPerson;

	public Trigger_ActivateGameObject activateObjectOnFinished;
	public Trigger_LeaveTrigger leaveTriggerOnFinished;
	public Trigger_PlaySounds playSoundOnFinished;
	public Trigger_PlayMusic playMusicOnFinished;
	public Trigger_Switch changeSwitch;
	public Trigger_emitParticles emitParticles;
	public Trigger_IncreaseTriggerValue increaseTriggerValue;
	public Trigger_MemoryPieceFound memoryPieceFound;
	public Trigger_addListEntry addListEntry;
	public Trigger_updateCurrentObjective updateObjective;
}
