/*
 * Shows how many memory fragments are active out of the total listed in the game settings. When
 * refresh is set, it recounts on a timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class MemoryPiecesToCanvas : MonoBehaviour {

	Text text;

	public bool refresh;
	public float refreshRate;
	float currentTime;

	void FixedUpdate(){
		if (refresh) {
			currentTime += 1f * Time.deltaTime;
			if (currentTime > refreshRate) {
				Start();
				currentTime = 0f;
			}
		}
	}
	// Use this for initialization
	void Start () {
		text = GetComponent<Text> ();
		int tally = 0;
		if (SingletonObject<ManagesGame>.getInstance ().gameSettings.globalMemoryStatus != null) {
			foreach (ManagesGame.MemoryStatus memoryStatus in SingletonObject<ManagesGame>.getInstance().gameSettings.globalMemoryStatus) {
				if (memoryStatus.active) {
					tally++;
				}
			}
		}
		// If the status array is null, the text keeps its previous contents. An empty array shows
		// 0/0.
		if (SingletonObject<ManagesGame>.getInstance ().gameSettings.globalMemoryStatus != null) {
			text.text = tally + "/" + SingletonObject<ManagesGame>.getInstance ().gameSettings.globalMemoryStatus.Length + " Memory Fragments found.";
		}
	}
}
