/*
 * Holds one configurable test that a trigger evaluates before it runs, along with the inputs that
 * test reads: counters, flags, power-ups, level progress, distances, save data and asynchronous
 * loads. getModifierValues folds values from Trigger_IncreaseTriggerValue modifiers into
 * currentActivationValue and activationTrigger, and the owning IsTrigger calls it on a timer.
 * check then either compares those values or queries the game, player and power-up singletons,
 * depending on condition. check records that it ran, so a one-time condition answers only once
 * until something outside clears hasBeenChecked.
 */
using UnityEngine;
using System;

[Serializable]
public class ActivationCondition {
	
	public string name;
	public ActivationConditions condition;
	public int activationLevel;
	
	/// <summary>
	/// Local counter compared against activationLevel by EQUALS, BIGGER_THAN and LESS_THAN; only
	/// modifiers in getModifierValues change it.
	/// </summary>
	public int currentActivationValue;
	/// <summary>
	/// Flag read by ON and OFF; only a SET modifier targeting ACTIVATION_BOOL changes it.
	/// </summary>
	public bool activationTrigger;
	
	public PowerUpTypes[] powers;
	public Levels[] levelProgress;
	/// <summary>
	/// Status that every entry in levelProgress must report for the LEVEL condition to pass, so one
	/// array can require all levels finished or all unfinished.
	/// </summary>
	public bool levelsFinished;
	
	public float range;
	public Transform myPosition;
	public Transform rangeTarget;
	
	public Switches Switch;
	public Memories Memory;
	
	public PersistentVariables persistentStore;
	
	public string listEntry;
	
	public Trigger_IncreaseTriggerValue[] conditionModifier;
	
	public int savegameSlot;
	
	/// <summary>
	/// With checkOnlyOneTime set, hasBeenChecked makes every check after the first return false;
	/// IsTrigger.leave clears it when restoreConditionsOnExit is set.
	/// </summary>
	public bool checkOnlyOneTime;
	public bool hasBeenChecked;

	public Trigger_LoadLevel[] asynchronousPartLoader;

	/// <summary>
	/// Applies modifiers in array order, so a SET followed by an INCREASE in the same pass both
	/// take effect: a SET of 5 then an INCREASE of 2 leaves the value at 7. INCREASE and DECREASE
	/// only touch the counter, never the bool.
	/// </summary>
	public void getModifierValues(){
		
		foreach (Trigger_IncreaseTriggerValue modifier in conditionModifier) {
			if(modifier.wasActivated){
				if(modifier.type == ModifierType.SET){
					if(modifier.value == ConditionValue.ACTIVATION_LEVEL){
						currentActivationValue = modifier.valueAsInt;
					}
					if(modifier.value == ConditionValue.ACTIVATION_BOOL){
						activationTrigger = modifier.valueAsBool;
					}
				}
				
				if(modifier.type == ModifierType.INCREASE){
					if(modifier.value == ConditionValue.ACTIVATION_LEVEL){
						currentActivationValue += modifier.valueAsInt;
					}
				}
				
				if(modifier.type == ModifierType.DECREASE){
					if(modifier.value == ConditionValue.ACTIVATION_LEVEL){
						currentActivationValue -= modifier.valueAsInt;
					}
				}
			}
			
			// Cleared whether or not it was set, so each activation is applied exactly once and is
			// not counted again on the next poll.
			modifier.wasActivated = false;
		}
	}
	
	/// <summary>
	/// Returns false for any condition value not handled below.
	/// </summary>
	public bool check(){
		if(hasBeenChecked && checkOnlyOneTime){
			return false;
		}
		
		// Marked before evaluating, so a first check that returns false still counts as the single
		// allowed check.
		hasBeenChecked = true;
		
		if(condition == ActivationConditions.EQUALS){
			return currentActivationValue == activationLevel;
		}
		// Strict comparison: with activationLevel 3, a value of 3 fails and 4 passes.
		if(condition == ActivationConditions.BIGGER_THAN){
			return currentActivationValue > activationLevel;
		}
		if(condition == ActivationConditions.LESS_THAN){
			return currentActivationValue < activationLevel;
		}
		
		if(condition == ActivationConditions.PERSISTENTSTORE_EQUALS){
			return SingletonObject<ManagesGame>.getInstance().getPersistentStoreVariable(persistentStore) == activationLevel;
		}
		if(condition == ActivationConditions.PERSISTENTSTORE_LESS_THAN){
			return SingletonObject<ManagesGame>.getInstance().getPersistentStoreVariable(persistentStore) < activationLevel;
		}
		if(condition == ActivationConditions.PERSISTENTSTORE_BIGGER_THAN){
			return SingletonObject<ManagesGame>.getInstance().getPersistentStoreVariable(persistentStore) > activationLevel;
		}
		
		if(condition == ActivationConditions.OFF){
			return activationTrigger == false;
		}
		if(condition == ActivationConditions.ON){
			return activationTrigger;
		}
		
		if(condition == ActivationConditions.GROUNDED){
			return SingletonObject<ManagesPlayer>.getInstance().playerGroundCheck.checkGrounded();
		}
		if(condition == ActivationConditions.NOT_GROUNDED){
			return SingletonObject<ManagesPlayer>.getInstance().playerGroundCheck.checkGrounded() == false;
		}
		
		// Every listed power-up must be active; an empty powers array passes.
		if(condition == ActivationConditions.POWER){
			foreach (PowerUpTypes power in powers) {
				if(!SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(power)){
					return false;
				}
			}
			return true;
		}
		if(condition == ActivationConditions.LEVEL){
			foreach (Levels level in levelProgress) {
				if(SingletonObject<ManagesGame>.getInstance().getLevelStatus(level) != levelsFinished){
					return false;
				}
			}
			return true;
		}
		// Passes only if none of the listed power-ups is active; an empty array also passes.
		if(condition == ActivationConditions.POWER_NOT){
			foreach (PowerUpTypes power in powers) {
				if(SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(power)){
					return false;
				}
			}
			return true;
		}
		
		// Strict bounds: at a distance exactly equal to range, neither IN_RANGE nor OUT_OF_RANGE
		// passes. The drawn line is a debug visual only.
		if(condition == ActivationConditions.IN_RANGE){
			if(Vector3.Distance(myPosition.position,rangeTarget.position) < range){
				Debug.DrawLine(myPosition.position,rangeTarget.position,Color.green);
				return true;
			}else{
				return false;
			}
		}
		if(condition == ActivationConditions.OUT_OF_RANGE){
			if(Vector3.Distance(myPosition.position,rangeTarget.position) > range){
				Debug.DrawLine(myPosition.position,rangeTarget.position,Color.red);
				return true;
			}else{
				return false;
			}
		}
		
		if(condition == ActivationConditions.PLAYER_ALIVE){
			if(SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.hasDied() == false){
				return true;
			}else{
				return false;
			}
		}
		if(condition == ActivationConditions.PLAYER_DEAD){
			if(SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.hasDied()){
				return true;
			}else{
				return false;
			}
		}
		
		if(condition == ActivationConditions.SAVEGAME_EXISTS){
			if(SingletonObject<ManagesGame>.getInstance().saveGameExists(savegameSlot)){
				return true;
			}else{
				return false;
			}
		}
		if(condition == ActivationConditions.SAVEGAME_NOT_EXISTS){
			if(!SingletonObject<ManagesGame>.getInstance().saveGameExists(savegameSlot)){
				return true;
			}else{
				return false;
			}
		}
		
		if(condition == ActivationConditions.SWITCH_ON){
			if(SingletonObject<ManagesGame>.getInstance().getSwitch(Switch)){
				return true;
			}else{
				return false;
			}
		}
		if(condition == ActivationConditions.SWITCH_OFF){
			if(!SingletonObject<ManagesGame>.getInstance().getSwitch(Switch)){
				return true;
			}else{
				return false;
			}
		}
		
		if(condition == ActivationConditions.MEMORY_PIECE_FOUND){
			if(SingletonObject<ManagesGame>.getInstance().getMemory(Memory)){
				return true;
			}else{
				return false;
			}
		}
		if(condition == ActivationConditions.MEMORY_PIECE_NOTFOUND){
			if(!SingletonObject<ManagesGame>.getInstance().getMemory(Memory)){
				return true;
			}else{
				return false;
			}
		}
		
		if(condition == ActivationConditions.DEMO_ACTIVE){
			if(SingletonObject<ManagesGame>.getInstance().isDemoActive){
				return true;
			}else{
				return false;
			}
		}
		if(condition == ActivationConditions.DEMO_NOT_ACTIVE){
			if(!SingletonObject<ManagesGame>.getInstance().isDemoActive){
				return true;
			}else{
				return false;
			}
		}
		
		if(condition == ActivationConditions.LIST_ENTRY_EXISTS){
			if(SingletonObject<ManagesGame>.getInstance().getListEntry(listEntry)){
				return true;
			}else{
				return false;
			}
		}
		if(condition == ActivationConditions.LIST_ENTRY_MISSING){
			if(!SingletonObject<ManagesGame>.getInstance().getListEntry(listEntry)){
				return true;
			}else{
				return false;
			}
		}

		// A loader counts as done when every operation in its loadedAsyncOperations list reports
		// isDone, and a loader with an empty list counts as done. With two loaders where one still
		// has an operation pending, amountDone is 1 and the check fails; an empty loader array
		// passes.
		if(condition == ActivationConditions.ASYNCHRONOUS_PART_LOADED){
			int amountDone = 0;
			foreach (Trigger_LoadLevel level in asynchronousPartLoader) {
				int someDone = 0;
				foreach (AsyncOperation op in level.loadedAsyncOperations) {
					if (op.isDone){
						someDone++;
					}
				}
				if (someDone == level.loadedAsyncOperations.Count){
					amountDone++;
				}
			}
			
			if (amountDone == asynchronousPartLoader.Length) return true;
		}
		
		return false;
	}
}
