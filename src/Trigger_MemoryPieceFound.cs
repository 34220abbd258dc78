using UnityEngine;

public class Trigger_MemoryPieceFound : MonoBehaviour {

	public Memories Memory;
	public bool value;
	public bool onLeave;


	/// <summary>
	/// Each firing that changes the memory decrements MEMORY_PIECES_LEFT by one, so a repeat firing
	/// does not count the same memory twice.
	/// </summary>
	public void run(){
		if(!onLeave && SingletonObject<ManagesGame>.getInstance().getMemory(Memory) != value){
			SingletonObject<ManagesGame>.getInstance().setMemory(Memory, value);
			SingletonObject<ManagesGame>.getInstance().modifyPersistentStoreVariable(PersistentVariables.MEMORY_PIECES_LEFT, -1);
			SingletonObject<ManagesGame>.getInstance().checkForMemoryAchievement();
		}
	}

	public void leave(){
		if(onLeave && SingletonObject<ManagesGame>.getInstance().getMemory(Memory) != value){
			SingletonObject<ManagesGame>.getInstance().setMemory(Memory, value);
			SingletonObject<ManagesGame>.getInstance().modifyPersistentStoreVariable(PersistentVariables.MEMORY_PIECES_LEFT, -1);
			SingletonObject<ManagesGame>.getInstance().checkForMemoryAchievement();
		}
	}

}
