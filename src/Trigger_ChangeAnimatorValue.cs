/*
 * Sets a named parameter on an animator, the player's when none is assigned, when run is called.
 * For a boolean it can later set the opposite value, either on leave or after a timer. Start and
 * run both fill in a missing animator, so run also works before Start.
 */
using UnityEngine;

public class Trigger_ChangeAnimatorValue : MonoBehaviour
{

	public Animator animator;
	public string name;
	public bool isBoolean;
	public bool valueAsBool;
	public bool isFloat;
	public float valueAsFloat;
	public bool isInt;
	public int valueAsInt;
	public bool resetBoolOnLeave;
	public bool resetBoolAfterTime;
	public float time;
	bool hasRun;
	float timeOver = 0f;
	void Start ()
	{
		if(animator == null){	
			animator = SingletonObject<ManagesPlayer>.getInstance().playerAnimator;
		}
	}

	void FixedUpdate(){
		if (SingletonObject<ManagesGame>.getInstance ().menuIsOpen) {
			return;
		}
		if(!hasRun || !resetBoolAfterTime){
			return;
		}
		// Inside FixedUpdate deltaTime is the fixed step, so with time 2 and a 0.02 s step, leave
		// fires after 100 steps.
		timeOver += 1f * Time.deltaTime;
		if(timeOver >= time){
			leave();
			timeOver = 0;
		}
	}
	
	public void run(){
		if(animator == null){	
			animator = SingletonObject<ManagesPlayer>.getInstance().playerAnimator;
		}
		if(isBoolean){
			animator.SetBool(name, valueAsBool);
		}
		if(isFloat){
			animator.SetFloat(name, valueAsFloat);
		}
		if(isInt){
			animator.SetInteger(name, valueAsInt);
		}
		hasRun = true;
	}

	public void leave(){
		if(isBoolean && (resetBoolOnLeave || resetBoolAfterTime)){
			animator.SetBool(name, !valueAsBool);
		}
		hasRun = false;
	}
}
