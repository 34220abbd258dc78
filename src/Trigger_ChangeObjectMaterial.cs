/*
 * Assigns the source material to each object's Renderer. It uses this component's target array
 * when overrideTarget is set and the passed TriggerSettings' targets otherwise.
 */
using UnityEngine;

public class Trigger_ChangeObjectMaterial : MonoBehaviour {
	
	public Material source;
	public bool overrideTarget;
	public GameObject[] target;
	
	public void run(TriggerSettings settings){
		if(overrideTarget){
			for(int i = 0; i < target.Length; i++){
				target[i].GetComponent<Renderer>().material = source;
			}
		}else{
			for(int i = 0; i < settings.target.Length; i++){
				settings.target[i].GetComponent<Renderer>().material = source;
			}
		}
	}
}
