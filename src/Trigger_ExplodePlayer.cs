/*
 * Kills the entering collider's CanDie on run, skipping targets that have already died. It can
 * play the explosion sound at volume level first.
 */
using UnityEngine;

public class Trigger_ExplodePlayer : MonoBehaviour {

	bool wasActivated;
	public bool playSound;
	public Sounds explosionSound;
	public float level = 0.5f;

	
	public void run(Collider other){
		CanDie target = other.gameObject.GetComponent<CanDie>();
		if(target){                    
			if(!target.hasDied()){
				if (playSound) {
					SingletonObject<ManagesSound>.getInstance().playSound(explosionSound, level);
				}
				target.die();
			}
		}
	}

	public void leave(){
	}
}
