/*
 * Serializable bundle of every option and action reference one IsTrigger uses. It holds the flags
 * that control when the trigger starts, retries, leaves and finishes, its activation conditions,
 * its linked duplicate triggers, and the actions that run invokes in sequence. Array fields run
 * every element and single fields run one action; any null entry is skipped.
 */
using UnityEngine;
using System;

[Serializable]
public class TriggerSettings{
	/// <summary>
	/// Default objects for Trigger_ActivateGameObject actions that do not set overrideTarget.
	/// </summary>
	public GameObject[] target;
	public bool autoStart;
	public bool autoAndRepeat;
	/// <summary>
	/// Seconds between retries while the conditions fail.
	/// </summary>
	public float checkConditionInterval = 1;
	public bool doNotLeave;
	public bool onlyLeaveOnTriggerExit;
	/// <summary>
	/// Seconds before an automatic leave; when positive, the player exiting the collider no longer
	/// causes a leave.
	/// </summary>
	public int runCertainAmountOfTime;
	/// <summary>
	/// Seconds to wait before running; zero runs at once.
	/// </summary>
	public float withDelay;
	/// <summary>
	/// Seconds before the delayed leave; used only together with destroyTriggerOnRun.
	/// </summary>
	public int timeUntilDestruction;
	public bool destroyTriggerOnRun;
	public ActivationCondition[] conditions;
	/// <summary>
	/// Once true, the trigger no longer starts, polls modifiers or undoes its actions.
	/// </summary>
	public bool finished;
	public bool restoreAfterTime;
	public float restorationDelay;
	public bool leaveOnPlayerDeath;
	public bool restoreConditionsOnExit;
	public bool checkConditionsOnce;
	public bool onlyDestroyWhenConditionIsMet;
	public bool resetDelayOnCondition;
	/// <summary>
	/// Objects whose IsTrigger components are consulted before this trigger runs or leaves.
	/// </summary>
	public GameObject[] duplicates;
	/// <summary>
	/// Read by other triggers that list this one as a duplicate: while this one is active, they
	/// cannot run.
	/// </summary>
	public bool duplicatesDoNotTrigger;
	/// <summary>
	/// Read by other triggers that list this one as a duplicate: while this one is active, they
	/// cannot leave.
	/// </summary>
	public bool duplicatesDoNotLeave;
	public Trigger_StopAllTextFiles stopTextFiles;
	
	public Trigger_ActivateGameObject[] activatesGameObject;
	public Trigger_ChangeCameraDamp[] changeCameraDamping;
	public Trigger_FogDensity[] changeFogDensity;
	public Trigger_ChangeFogColor changeFogColor;
	public Trigger_ChangeObjectMaterial[] changeObjectMaterial;
	public Trigger_ChangeRespawnPoint[] changeRespawnPoint;
	public Trigger_IncreaseTriggerValue[] increaseTriggerValue;
	public Trigger_ObservationCamera[] observationCamera;
	public Trigger_StopMovement[] stopMovement;
	public Trigger_ChangesPostProcessing[] changePostProcessing;
	public Trigger_PlaySounds[] playSounds;
	public Trigger_PlayAmbient[] playAmbient;
	public Trigger_PlayMusic[] playMusic;
	public Trigger_InvokeTextFileReader[] textFiles;
	public Trigger_Switch[] switches;
	public Trigger_ExplodePlayer explodePlayer;
	public Trigger_LoadLevel loadLevel;
	public Trigger_UpdateLevelProgress[] updateLevel;
	public Trigger_ChangeMovement changeMovement;
	public Trigger_FadesBlackAndWhite fade;
	public Trigger_TeleportPlayer teleport;
	public Trigger_ChangeCameraBackground changeCameraBG;
	public Trigger_ZoomTrigger zoom;
	public Trigger_ChangeAnimatorValue[] changeAnimatorValue;
	public Trigger_ChangeAbility[] changeAbility;
	public Trigger_ChangeAIBehavior[] changeAIBehavior;
	public Trigger_ExitGame exitGame;
	public Trigger_pauseHostileAI pauseHostileAI;
	public Trigger_emitParticles[] emitParticles;
	public Trigger_applyForce[] applyForce;
	public Trigger_RemoveKinematic[] removeKinematic;
	public Trigger_TeleportObject[] teleportObject;
	public Trigger_LeaveTrigger[] leaveTrigger;
	public Trigger_IncreaseFallSpeed increaseFallSpeed;
	public Trigger_ResetPowerUps resetPowerUps;
	public Trigger_ChangePowerUpSettings changePowerUpSettings;
	public Trigger_LoadAsyncScene loadAsyncScene;
	
	public Trigger_SpawnObjects[] spawnObjects;
	public Trigger_StopParticleEmission[] stopParticleEmission;
	public Trigger_updateCurrentObjective updateObjective;
	public Trigger_updatePlayerMaterial updatePlayerMaterial;
	public Trigger_MemoryPieceFound[] memoryPieceFound;
	public Trigger_addListEntry[] addListEntry;
	public Trigger_changeFadeColor changeFadeColor;
	public Trigger_addSteamAchievement addSteamAchievement;
	public Trigger_ToggleSceneReinitiation toggleSceneReinitiation;
	public Trigger_freezeEverythingElse freezeEverythingElse;
	public Trigger_disableSelfDestruct disableSelfDestruct;
	public Trigger_deactivateCollider[] deactivateCollider;
	public Trigger_createBackupSaveGame createBackupSaveGame;
	public Trigger_showBottomMessage showBottomMessage;
}
