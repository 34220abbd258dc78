/*
 * Runs a set of configured actions when the player enters this object's trigger collider or, with
 * autoStart, as soon as the component starts, and later undoes or finalises them through leave.
 * Entry goes through runTriggerFunction, which checks linked duplicate triggers and the activation
 * conditions, then calls run either at once or after a delay; destroyIfNecessary decides when
 * leave follows. isTriggered is the shared guard that blocks re-entry until leave or a blocked run
 * clears it, and settings.finished shuts the trigger down for good. Coroutines are started by
 * name, and leave stops all of them, cancelling pending delayed runs and leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class IsTrigger : MonoBehaviour{
	
	public string name = "Anonymous Trigger";
	
	public TriggerSettings settings;
	
	/// <summary>
	/// Collider of the player, stored on entry or filled in lazily by run, and passed to the
	/// actions that act on the player.
	/// </summary>
	Collider Player;
	
	/// <summary>
	/// True from entry until leave or a blocked run resets it; while true, OnTriggerEnter and
	/// autoStart do nothing.
	/// </summary>
	public bool isTriggered;
	
	/// <summary>
	/// Seconds between forced restarts when settings.autoAndRepeat is set.
	/// </summary>
	public float repeatUpdateFrequency = 0.05f;
	private float repeatUpdateTimer;
	private float timeOver;
	/// <summary>
	/// Seconds between UpdateStep calls, which pull modifier values into the conditions.
	/// </summary>
	private float updateTime = 0.05f;
	
	void Start(){
		if(settings.finished){
			return;
		}
		
		if(settings.autoStart){
			if(isTriggered){
				return;
			}else{
				isTriggered = true;
				// When resetDelayOnCondition is set, runTriggerFunction applies the delay only
				// after the conditions pass, so here the trigger runs at once.
				if(settings.withDelay != 0 && !settings.resetDelayOnCondition){
					StartCoroutine("runWithDelay",settings.withDelay);
				}else{
					runTriggerFunction();
				}			
			}	
		}
	}
	
	void OnTriggerEnter(Collider other){
		if(!isTriggered){
			if(!settings.finished){
				// Only colliders carrying an IsPlayer component start the trigger.
				IsPlayer thisPlayer = other.GetComponent<IsPlayer>();
				if(thisPlayer){
					Player = other;
					isTriggered = true;
					if(settings.withDelay != 0 && !settings.resetDelayOnCondition){
						StartCoroutine("runWithDelay",settings.withDelay);
					}else{
						runTriggerFunction();
					}
				}
			}
		}
	}
	
	void FixedUpdate(){
		// While the menu is open, both timers stop accumulating, so restarts and modifier polling
		// pause.
		if(SingletonObject<ManagesGame>.getInstance().menuIsOpen){
			return;
		}
		if(settings.autoAndRepeat){
			// Inside FixedUpdate, Time.deltaTime returns the fixed step. With a 0.02 step and the
			// 0.05 default, the restart happens on every third step, once 0.06 has accumulated.
			repeatUpdateTimer += 1 * Time.deltaTime;
			if(repeatUpdateTimer >= repeatUpdateFrequency){
				// Clearing isTriggered first lets Start pass its re-entry guard; without
				// autoStart, the restart only clears the flag.
				isTriggered = false;
				Start();
				repeatUpdateTimer = 0;
			}
		}
		
		
		timeOver += 1 * Time.deltaTime;
		if(timeOver >= updateTime){
			UpdateStep();
			timeOver = 0;
		}
	}
	
	void UpdateStep(){
		if(SingletonObject<ManagesGame>.getInstance().menuIsOpen){
			return;
		}
		
		
		if(!settings.finished){
			getConditionModifierValues();
		}
		
		// A trigger leaves on player death only while it is active.
		if(settings.leaveOnPlayerDeath && SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.hasDied() && isTriggered){
			leave();
		}
	}
	
	void OnTriggerExit(Collider other){
		IsPlayer thisPlayer = other.GetComponent<IsPlayer>();
		if(thisPlayer){
			// Timed triggers ignore the player leaving, since destroyIfNecessary has already
			// scheduled their leave.
			if(settings.runCertainAmountOfTime <= 0){
		  		destroyIfNecessary();
			}
		}
	}
	/// <summary>
	/// Chooses when leave follows a run. With destroyTriggerOnRun and a positive
	/// timeUntilDestruction, leave comes after that many seconds. With destroyTriggerOnRun alone,
	/// it comes at once. With onlyDestroyWhenConditionIsMet and passing conditions, it also comes
	/// at once. Otherwise it comes after runCertainAmountOfTime seconds if that is positive, or
	/// else immediately.
	/// </summary>
	public void destroyIfNecessary(){
		if(settings.timeUntilDestruction > 0 && settings.destroyTriggerOnRun){
			StartCoroutine("leaveWithDelay",settings.timeUntilDestruction);
		}else{
			if(settings.destroyTriggerOnRun){
				leave();
			}else{
				// Evaluates the conditions again through check, which marks each evaluated
				// condition as checked.
				if(settings.onlyDestroyWhenConditionIsMet && passActivationConditions()){
			  		leave();
			   	}else{
					if(settings.runCertainAmountOfTime > 0){
			  			StartCoroutine("leaveWithDelay",settings.runCertainAmountOfTime);
					}else{
						leave();
					}
			   	}
			}
		}
	}
	
	IEnumerator leaveWithDelay(float seconds){
		yield return new WaitForSeconds(seconds);
	  	leave();
	}
	
	/// <summary>
	/// Also serves as the retry loop for failed conditions and for a player that has not spawned
	/// yet; while the menu is open, it re-polls every 0.1 seconds instead of running.
	/// </summary>
	IEnumerator runWithDelay(float seconds){
		yield return new WaitForSeconds(seconds);
		
		
		if(!SingletonObject<ManagesGame>.getInstance().menuIsOpen){
			runTriggerFunction();
		}else{
			StartCoroutine("runWithDelay",0.1f);
		}
	}
	
	/// <summary>
	/// Used when resetDelayOnCondition is set: the conditions have already passed, so after the
	/// delay it calls run directly without checking them again.
	/// </summary>
	IEnumerator forceRunWithDelay(float seconds){
		yield return new WaitForSeconds(seconds);
		
		if(!SingletonObject<ManagesGame>.getInstance().menuIsOpen){
			run();
			if(!settings.onlyLeaveOnTriggerExit){
				destroyIfNecessary();
			}
		}else{
			StartCoroutine("forceRunWithDelay",0.1f);
		}
	}
	
	/// <summary>
	/// All conditions must pass, and an empty list passes. Evaluation stops at the first failure,
	/// so later conditions are not marked as checked.
	/// </summary>
	bool passActivationConditions(){
		foreach(ActivationCondition condition in settings.conditions){
			if(!condition.check()){
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Blocks leaving if any IsTrigger on a duplicate object is active and has duplicatesDoNotLeave
	/// set; the flag is read from the other trigger, not from this one. With no duplicates, leaving
	/// is allowed.
	/// </summary>
	bool duplicatesCanLeave(){
		
		foreach (GameObject duplicate in settings.duplicates) {
			IsTrigger[] triggers = duplicate.GetComponents<IsTrigger>();
			foreach (IsTrigger trigger in triggers) {
				if(trigger.isTriggered){
					if(trigger.settings.duplicatesDoNotLeave){
						return false;
					}
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Same as duplicatesCanLeave, but reads duplicatesDoNotTrigger to decide whether this trigger
	/// may run.
	/// </summary>
	bool duplicatesCanRun(){
		
		foreach (GameObject duplicate in settings.duplicates) {
			IsTrigger[] triggers = duplicate.GetComponents<IsTrigger>();
			foreach (IsTrigger trigger in triggers) {
				if(trigger.isTriggered){
					if(trigger.settings.duplicatesDoNotTrigger){
						return false;
					}
				}
			}
		}
		
		return true;
	}
	
	void runTriggerFunction(){
		if(duplicatesCanRun()){
				if(passActivationConditions()){
					if(!settings.finished){
						if(settings.resetDelayOnCondition){
							StartCoroutine("forceRunWithDelay",settings.withDelay);
						}else{
							run();
							if(!settings.onlyLeaveOnTriggerExit){
								destroyIfNecessary();
							}
						}
					}
				}else{
					// Failed conditions are retried every checkConditionInterval seconds while the
					// trigger stays active, unless checkConditionsOnce makes it leave at once.
					if(!settings.checkConditionsOnce){
						StartCoroutine("runWithDelay",settings.checkConditionInterval);
					}else{
					  	leave();
					}
				}	
		}else{
			// Clearing the flag lets a later entry or restart try again once the duplicate is no
			// longer active.
			isTriggered = false;
		}
	}
	
	void run(){
		
		// Waits for the player to exist by going through runWithDelay, which returns via
		// runTriggerFunction and its condition checks.
		if(SingletonObject<ManagesPlayer>.getInstance().player == null){
			StartCoroutine("runWithDelay",0.1f);
			return;
		}
			
		// Unity's bool conversion treats a missing or destroyed collider as false, so an
		// auto-started trigger picks up the player's collider here.
		if(Player == false){
			Player = SingletonObject<ManagesPlayer>.getInstance().player.GetComponent<Collider>();
		}
		
		if(settings.stopTextFiles){
			settings.stopTextFiles.run();
		}
		
		// Each action field is optional: null entries are skipped, and arrays run every element,
		// in this fixed order.
		if(settings.activatesGameObject != null){
			foreach (Trigger_ActivateGameObject trigger in settings.activatesGameObject) {
				trigger.run(settings);
			}
		}
		
		if(settings.changeCameraDamping != null){
			foreach (Trigger_ChangeCameraDamp trigger in settings.changeCameraDamping) {
				trigger.run();
			}
		}
		
		if(settings.changeFogDensity != null){
			foreach (Trigger_FogDensity trigger in settings.changeFogDensity) {
				trigger.run();
			}
		}
		
		if(settings.changeObjectMaterial != null){
			foreach (Trigger_ChangeObjectMaterial trigger in settings.changeObjectMaterial) {
				trigger.run(settings);
			}
		}
		
		if(settings.changeRespawnPoint != null){
			foreach (Trigger_ChangeRespawnPoint trigger in settings.changeRespawnPoint) {
				trigger.run(Player);
			}
		}
		
		if(settings.increaseTriggerValue != null){
			foreach (Trigger_IncreaseTriggerValue trigger in settings.increaseTriggerValue) {
				trigger.run();
			}
		}
		
		if(settings.observationCamera != null){
			foreach (Trigger_ObservationCamera trigger in settings.observationCamera) {
				trigger.run();
			}
		}
		
		if(settings.stopMovement != null){
			foreach (Trigger_StopMovement trigger in settings.stopMovement) {
				trigger.run(Player);
			}
		}
		
		if(settings.changePostProcessing != null){
			foreach (Trigger_ChangesPostProcessing trigger in settings.changePostProcessing) {
				trigger.run();
			}
		}
		
		if(settings.playSounds != null){
			foreach (Trigger_PlaySounds trigger in settings.playSounds) {
				trigger.run();
			}
		}
		
		if(settings.playMusic != null){
			foreach (Trigger_PlayMusic trigger in settings.playMusic) {
				trigger.run();
			}
		}
		
		if(settings.toggleSceneReinitiation != null){
			settings.toggleSceneReinitiation.run();
		}
		
		if(settings.explodePlayer != null){
			settings.explodePlayer.run(Player);
		}
		
		if(settings.disableSelfDestruct != null){
			settings.disableSelfDestruct.run();
		}
		
		if(settings.updateObjective != null){
			settings.updateObjective.run();
		}
		
		if(settings.resetPowerUps != null){
			settings.resetPowerUps.run();
		}
		
		if(settings.changePowerUpSettings != null){
			settings.changePowerUpSettings.run();
		}
		
		if(settings.loadAsyncScene != null){
			settings.loadAsyncScene.run();
		}
		
		if(settings.freezeEverythingElse != null){
			settings.freezeEverythingElse.run();
		}
		
		if(settings.spawnObjects != null){
			foreach (Trigger_SpawnObjects trigger in settings.spawnObjects) {
				trigger.run();
			}
		}
		
		if(settings.stopParticleEmission != null){
			foreach (Trigger_StopParticleEmission trigger in settings.stopParticleEmission) {
				trigger.run();
			}
		}
		
		if(settings.deactivateCollider != null){
			foreach (Trigger_deactivateCollider trigger in settings.deactivateCollider) {
				trigger.run();
			}
		}
		
		if(settings.playAmbient != null){
			foreach (Trigger_PlayAmbient trigger in settings.playAmbient) {
				trigger.run();
			}
		}
		
		if(settings.textFiles != null){
			foreach (Trigger_InvokeTextFileReader trigger in settings.textFiles) {
				trigger.run();
			}
		}
		
		if(settings.updateLevel != null){
			foreach (Trigger_UpdateLevelProgress trigger in settings.updateLevel) {
				trigger.run();
			}
		}
		
		if(settings.emitParticles != null){
			foreach (Trigger_emitParticles trigger in settings.emitParticles) {
				trigger.run();
			}
		}
		
		if(settings.applyForce != null){
			foreach (Trigger_applyForce trigger in settings.applyForce) {
				trigger.run();
			}
		}
		
		if(settings.removeKinematic != null){
			foreach (Trigger_RemoveKinematic trigger in settings.removeKinematic) {
				trigger.run();
			}
		}
		
		if(settings.fade != null){
			settings.fade.run();
		}
		
		if(settings.changeFadeColor != null){
			settings.changeFadeColor.run();
		}
		
		if(settings.teleport != null){
			settings.teleport.run();
		}
		
		if(settings.teleportObject != null){
			foreach (Trigger_TeleportObject trigger in settings.teleportObject) {
				trigger.run();
			}
		}
		
		if(settings.changeMovement != null){
			settings.changeMovement.run(Player);
		}
		
		if(settings.showBottomMessage != null){
			settings.showBottomMessage.run();
		}
		
		if(settings.changeCameraBG != null){
			settings.changeCameraBG.run();
		}
		
		if(settings.changeFogColor != null){
			settings.changeFogColor.run();
		}
		
		if(settings.updatePlayerMaterial != null){
			settings.updatePlayerMaterial.run();
		}
		
		if(settings.addSteamAchievement != null){
			settings.addSteamAchievement.run();
		}
		
		if(settings.zoom != null){
			settings.zoom.run();
		}
		
		if(settings.increaseFallSpeed != null){
			settings.increaseFallSpeed.run();
		}
		
		if(settings.pauseHostileAI != null){
			settings.pauseHostileAI.run();
		}
		
		if(settings.changeAnimatorValue != null){
			foreach (Trigger_ChangeAnimatorValue trigger in settings.changeAnimatorValue) {
				trigger.run();
			}
		}
		
		if(settings.changeAbility != null){
			foreach (Trigger_ChangeAbility trigger in settings.changeAbility) {
				trigger.run();
			}
		}
		
		if(settings.changeAIBehavior != null){
			foreach (Trigger_ChangeAIBehavior trigger in settings.changeAIBehavior) {
				trigger.run();
			}
		}
		
		if(settings.exitGame != null){
			settings.exitGame.run();
		}
		
		if(settings.switches != null){
			foreach (Trigger_Switch trigger in settings.switches) {
				trigger.run();
			}
		}
		
		if(settings.memoryPieceFound != null){
			foreach (Trigger_MemoryPieceFound trigger in settings.memoryPieceFound) {
				trigger.run();
			}
		}
		
		if(settings.addListEntry != null){
			foreach (Trigger_addListEntry trigger in settings.addListEntry) {
				trigger.run();
			}
		}
		
		if (settings.leaveTrigger != null) {
			foreach (Trigger_LeaveTrigger trigger in settings.leaveTrigger) {
				trigger.run();
			}
		}
		
		if(settings.createBackupSaveGame != null){
			settings.createBackupSaveGame.run();
		}
		
		if(settings.loadLevel != null){
			settings.loadLevel.run();
		}
		
		// Schedules a leave after restorationDelay seconds, independent of whatever
		// destroyIfNecessary schedules.
		if(settings.restoreAfterTime){
			StartCoroutine("leaveWithDelay",settings.restorationDelay);
		}
	}
	
	/// <summary>
	/// Copies pending modifier activations into every condition; UpdateStep calls it while the
	/// trigger is not finished.
	/// </summary>
	void getConditionModifierValues(){
		foreach (ActivationCondition condition in settings.conditions) {
			condition.getModifierValues();
		}
	}
	
	/// <summary>
	/// Undoes the run only when duplicates allow it, doNotLeave is off, and the trigger is active
	/// and not yet finished. When duplicates block leaving, only isTriggered is cleared, so the
	/// trigger can fire again.
	/// </summary>
	public void leave(){
		if(duplicatesCanLeave()){
			if(!settings.doNotLeave){
				if(isTriggered){
					// Lets one-time conditions be checked again on the next entry.
					if(settings.restoreConditionsOnExit){
						foreach(ActivationCondition condition in settings.conditions){
							condition.hasBeenChecked = false;
						}
					}
					if(!settings.finished){
						// destroyTriggerOnRun finishes the trigger for good, unless
						// onlyDestroyWhenConditionIsMet also requires the conditions to pass at
						// this moment.
						if(settings.destroyTriggerOnRun == true && settings.onlyDestroyWhenConditionIsMet == false){
							settings.finished = true;
						}else if(settings.destroyTriggerOnRun == true && settings.onlyDestroyWhenConditionIsMet == true && passActivationConditions()){
							settings.finished = true;
						}
						
						isTriggered = false;
						
						// Cancels every delayed run, condition retry and scheduled leave started
						// by this component.
						StopAllCoroutines();
						
						// Only actions with something to undo get a leave call; the rest of run's
						// actions keep their effect.
						if(settings.changeCameraDamping != null){
							foreach (Trigger_ChangeCameraDamp trigger in settings.changeCameraDamping) {
								trigger.leave();
							}
						}
						
						if(settings.changeFogDensity != null){
							foreach (Trigger_FogDensity trigger in settings.changeFogDensity) {
								trigger.leave();
							}
						}
						
						if(settings.observationCamera != null){
							foreach (Trigger_ObservationCamera trigger in settings.observationCamera) {
								trigger.leave();
							}
						}
						
						if(settings.stopMovement != null){
							foreach (Trigger_StopMovement trigger in settings.stopMovement) {
								trigger.leave(Player);
							}
						}
						
						if(settings.changePostProcessing != null){
							foreach (Trigger_ChangesPostProcessing trigger in settings.changePostProcessing) {
								trigger.leave();
							}
						}
						
						if(settings.playSounds != null){
							foreach (Trigger_PlaySounds trigger in settings.playSounds) {
								trigger.leave();
							}
						}
						
						if(settings.changeAnimatorValue != null){
							foreach (Trigger_ChangeAnimatorValue trigger in settings.changeAnimatorValue) {
								trigger.leave();
							}
						}
						
						if(settings.playMusic != null){
							foreach (Trigger_PlayMusic trigger in settings.playMusic) {
								trigger.leave();
							}
						}
						
						if(settings.playAmbient != null){
							foreach (Trigger_PlayAmbient trigger in settings.playAmbient) {
								trigger.leave();
							}
						}
						
						if(settings.textFiles != null){
							foreach (Trigger_InvokeTextFileReader trigger in settings.textFiles) {
								trigger.leave();
							}
						}
						
						if(settings.emitParticles != null){
							foreach (Trigger_emitParticles trigger in settings.emitParticles) {
								trigger.leave();
							}
						}
						
						if(settings.applyForce != null){
							foreach (Trigger_applyForce trigger in settings.applyForce) {
								trigger.leave();
							}
						}
						
						if(settings.switches != null){
							foreach (Trigger_Switch trigger in settings.switches) {
								trigger.leave();
							}
						}
						
						if(settings.memoryPieceFound != null){
							foreach (Trigger_MemoryPieceFound trigger in settings.memoryPieceFound) {
								trigger.leave();
							}
						}
						
						if(settings.addListEntry != null){
							foreach (Trigger_addListEntry trigger in settings.addListEntry) {
								trigger.leave();
							}
						}
						
						if(settings.removeKinematic != null){
							foreach (Trigger_RemoveKinematic trigger in settings.removeKinematic) {
								trigger.leave();
							}
						}
						
						if(settings.addSteamAchievement != null){
							settings.addSteamAchievement.leave();
						}
						
						if(settings.loadLevel != null){
							settings.loadLevel.leave();
						}
						
						if(settings.explodePlayer != null){
							settings.explodePlayer.leave();
						}
						
						if(settings.changeMovement != null){
							settings.changeMovement.leave(Player);
						}
						
						if(settings.changeCameraBG != null){
							settings.changeCameraBG.leave();
						}
						
						if(settings.zoom != null){
							settings.zoom.leave();
						}
						
						if(settings.pauseHostileAI != null){
							settings.pauseHostileAI.leave();
						}
						
						if(settings.changeFogColor != null){
							settings.changeFogColor.leave();
						}
						
						// Game objects flagged onLeave are switched here rather than in run.
						if(settings.activatesGameObject != null){
							foreach (Trigger_ActivateGameObject trigger in settings.activatesGameObject) {
								trigger.leave(settings);
							}
						}
					}
				}
			}
		}else{
			isTriggered = false;
		}
	}
}
