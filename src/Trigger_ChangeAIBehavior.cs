/*
 * Assigns the same behaviors array to every AI entity in target.
 */
using UnityEngine;


public class Trigger_ChangeAIBehavior : MonoBehaviour
{
	
	public bool overrideTarget;
	
	public AI_Entity[] target;
	
	public AI_Settings[] behaviors;
	
	public void run(){
		for(int i = 0;i <target.Length;i++){
			target[i].behaviors = behaviors;
		}
	}
}
