/*
This script is used to create a backup save game slot.
*/
using UnityEngine;

public class Trigger_createBackupSaveGame : MonoBehaviour {
	
	// the slot to save to
	public int savegameSlot;
	
	// create the backup save game slot
	public void run()
	{
		// The slot number is appended to the base save file name, so slot 2 writes to that name
		// followed by 2.
		SingletonObject<ManagesGame>.getInstance().writeSaveGame(
			true,
			SingletonObject<ManagesGame>.getInstance().savegamefile + savegameSlot.ToString()
		);
	}
}
