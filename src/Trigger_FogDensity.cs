using UnityEngine;
using System.Collections;

public class Trigger_FogDensity : MonoBehaviour {

	float originalFogDensity;
	public float newDensity;
	public float densityChangeSpeed;
	public float densityChangeStepLength;
	public bool isLinearFog;
	public bool restore = true;
	bool wasActivated;

	/// <summary>
	/// The density (in linear mode the end distance) is captured once at start, so leave always
	/// restores the scene's initial value, not the value before this run.
	/// </summary>
	void Start () {
		originalFogDensity = isLinearFog ? RenderSettings.fogEndDistance : RenderSettings.fogDensity;
	}
	
	public void run(){
		if(!wasActivated){
			StopCoroutine("adjustFogDensity");
			StartCoroutine("adjustFogDensity", newDensity);
			wasActivated = true;
		}
	}

	/// <summary>
	/// With restore off, wasActivated stays true, so the fog changes only once.
	/// </summary>
	public void leave(){
		if(wasActivated){
			if(restore){
				StopCoroutine("adjustFogDensity");
				StartCoroutine("adjustFogDensity", originalFogDensity);
				wasActivated = false;
			}
		}
	}

	/// <summary>
	/// Moves fog one step of densityChangeSpeed * deltaTime toward the target every
	/// densityChangeStepLength seconds, then restarts itself. Example: speed 0.1 with a 0.02 s
	/// frame gives steps of 0.002. In linear mode the step is applied to fogEndDistance.
	/// </summary>
	IEnumerator adjustFogDensity(float density) {
		yield return new WaitForSeconds(densityChangeStepLength);
		if(Mathf.Abs((isLinearFog ? RenderSettings.fogEndDistance : RenderSettings.fogDensity)-density) > densityChangeSpeed * Time.deltaTime){
			float temp = 0;
			if(isLinearFog){
				temp = RenderSettings.fogEndDistance;
			} else{
				temp = RenderSettings.fogDensity;
			}
			if(temp < density){
				temp += densityChangeSpeed * Time.deltaTime;
			} else if(temp > density){
				temp -= densityChangeSpeed * Time.deltaTime;
			}

			if(isLinearFog){
				RenderSettings.fogEndDistance = temp;
			} else{
				RenderSettings.fogDensity = temp;
			}

			StartCoroutine("adjustFogDensity", density);
		} else{
			if(isLinearFog){
				RenderSettings.fogEndDistance = density;
			} else{
				RenderSettings.fogDensity = density;
			}
		}
	}
}
