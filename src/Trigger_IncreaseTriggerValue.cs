/*
 * Changes a persistent counter on run. Start can load valueAsInt from the store, and run sets,
 * adds or subtracts valueAsInt on the store entries named PersistentStore. Unless repeatable is
 * set, finished makes later runs do nothing.
 */
using UnityEngine;

public class Trigger_IncreaseTriggerValue : MonoBehaviour {

	public ModifierType type;
	public ConditionValue value;
	public bool valueAsBool;
	public int valueAsInt;
	public bool repeatable;
	public bool wasActivated;
	public bool finished;

	[Header("PersistentStore (Only Works for Activation Level)")]
	public bool getIntFromPersistentStore;
	public bool setIntToPersistentStore;
	public PersistentVariables PersistentStore;

	public void Start(){
		if (getIntFromPersistentStore) {
			valueAsInt = SingletonObject<ManagesGame>.getInstance ().getPersistentStoreVariable (PersistentStore);
		}
	}

	public void run(){
		if(!finished){
			wasActivated = true;
		
			if (setIntToPersistentStore) {
				for (int i = 0; i < SingletonObject<ManagesGame> .getInstance ().persistentVariables.Length; i++) {
					// Every entry with that name is changed, not just the first. For example,
					// INCREASE with valueAsInt 3 turns a counter of 5 into 8.
					if (SingletonObject<ManagesGame> .getInstance ().persistentVariables [i].name == PersistentStore) {
						if (type == ModifierType.SET) {
							SingletonObject<ManagesGame> .getInstance ().persistentVariables [i].counter = valueAsInt;
						} else if (type == ModifierType.INCREASE) {
							SingletonObject<ManagesGame> .getInstance ().persistentVariables [i].counter += valueAsInt;
						} else if (type == ModifierType.DECREASE) {
							SingletonObject<ManagesGame> .getInstance ().persistentVariables [i].counter -= valueAsInt;
						}
					}
				}
			}

			if(!repeatable){
				finished = true;
			}
		}
	}

	public void leave(){
		// leave clears only wasActivated, and finished stays set.
		wasActivated = false;
	}
}
