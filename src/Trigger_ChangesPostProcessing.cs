/*
 * Sets a list of post-processing effects to given on/off values on run. On leave it sets them back
 * either to their states before the run or to the manager's defaults. processings and values are
 * paired by index, and they are applied only when both have the same length.
 */
using UnityEngine;

public class Trigger_ChangesPostProcessing : MonoBehaviour {

	public PostProcessingTypes[] processings;
	public bool[] values;
	bool[] original_values; 
	public bool resetOnLeave;
	public bool resetToDefaultValues;


	bool wasActivated;
	public void run(){
		if(wasActivated)
			return;
		// The clone only gives the array the right length. Each entry is overwritten below with
		// the state before setting.
		original_values = (bool[]) values.Clone();
		if(values.Length == processings.Length){
		
			int notSetCounter =0;
			for(int i = 0; i < processings.Length; i++){
				if(SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(processings[i]) != values[i]){
					notSetCounter++;
				}
			}
			// If every effect already has its target state, nothing is saved and wasActivated
			// stays false. For example, values [true, false] with the first effect on and the
			// second off returns here.
			if(notSetCounter == 0){
				return;
			}

			for(int i = 0; i < processings.Length; i++){
				original_values[i] = SingletonObject<ManagesPostProcessing>.getInstance().IsProcessingActive(processings[i]);
				SingletonObject<ManagesPostProcessing>.getInstance().setPostProcessing(processings[i], values[i]);
			}
		}
		wasActivated = true;
	}

	public void leave(){
		if(resetOnLeave){
			for(int i = 0; i < processings.Length; i++){
				if(!resetToDefaultValues){
					SingletonObject<ManagesPostProcessing>.getInstance().setPostProcessing(processings[i], original_values[i]);
				} else{
					SingletonObject<ManagesPostProcessing>.getInstance().setPostProcessing(processings[i], SingletonObject<ManagesPostProcessing>.getInstance().getDefaultValue(processings[i]));
				}
			}
		}
		wasActivated = false;
	}
}
