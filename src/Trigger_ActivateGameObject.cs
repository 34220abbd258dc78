/*
 * Activates, deactivates or destroys a list of game objects when its owning IsTrigger runs or,
 * with onLeave set, when it leaves. The settings overloads use this component's own target when
 * overrideTarget is set, and the trigger's shared settings.target otherwise.
 */
using UnityEngine;
using System.Collections;

public class Trigger_ActivateGameObject : MonoBehaviour {
	
	public bool deactivate;
	public bool overrideTarget;
	public bool destroy;
	public bool useCoroutine;
	public bool onLeave;
	
	public GameObject[] target;	
	
	public void run(){
		execute(target);
	}
	
	public void execute(GameObject[] targets){
		
		// The coroutine does the same work, and its loop runs before its single yield.
		if(useCoroutine){
			StartCoroutine("executeAsCoroutine", targets);
		}else{
			if(targets.Length == 0){
				return;
			}
			
			for(int i = 0;i <targets.Length;i++){
				
				if(deactivate){
					
					// destroy only applies when deactivating.
					if(destroy){
						Destroy(targets[i].gameObject);
					}else{
						targets[i].gameObject.SetActive(false);
					}
				}else{
					targets[i].gameObject.SetActive(true);
				}
			}
		}
	}
	
	public void run(TriggerSettings settings){
		if(onLeave){
			return;
		}
		
		if(overrideTarget){
			execute(target);
		}else{
			execute(settings.target);
		}
	}
	
	public IEnumerator executeAsCoroutine(GameObject[] targets){
		for(int i = 0;i <targets.Length;i++){
					
					if(deactivate){
						
						if(destroy){
							Destroy(targets[i].gameObject);
						}else{
							targets[i].gameObject.SetActive(false);
						}
					}else{
						targets[i].gameObject.SetActive(true);
					}
				}
		
		yield return null;
	}
	
	public void leave(TriggerSettings settings){
		if(onLeave){
			if(overrideTarget){
				execute(target);
			}else{
				execute(settings.target);
			}
		}
	}
}
