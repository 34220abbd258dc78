/*
 * Moves the entering collider's respawn position to RespawnPoint. It then kills this trigger
 * object's own CanDie if it has one that has not died.
 */
using UnityEngine;

public class Trigger_ChangeRespawnPoint : MonoBehaviour {

	public GameObject RespawnPoint;
	public void run(Collider other){
		other.GetComponent<CanDie>().respawnPosition.position = RespawnPoint.transform.position;
		
		CanDie target = gameObject.GetComponent<CanDie>();
		if(target){                    
			if(!target.hasDied())
				target.die();
		}
	}
}
