using UnityEngine;
using UnityEngine.UI;

public class LastTextScenesToCanvas : MonoBehaviour {

	Text text;

	public bool refresh;
	public float refreshRate;
	float currentTime;

	void FixedUpdate(){
		if (refresh) {
			currentTime += 1f * Time.deltaTime;
			if (currentTime > refreshRate) {
				run ();
				currentTime = 0f;
			}
		}
	}
	void Start () {
		text = GetComponent<Text>();
		run ();
	}

	void run () {
		string incomingLog = SingletonObject<ManagesGame>.getInstance ().lastTextLog;
		if (incomingLog.Length > SingletonObject<ManagesGame>.getInstance ().textLogDisplayLength) {
			// Keeps the tail of the log, with the offset shifting the cut. Length 120, display 100
			// and offset 10 remove 30; the cut never lies before the log's start.
			int toRemove = Mathf.Max (0, (incomingLog.Length + SingletonObject<ManagesGame>.getInstance ().textLogDisplayOffset) - SingletonObject<ManagesGame>.getInstance ().textLogDisplayLength);
			incomingLog = incomingLog.Remove (0, toRemove);
			// A negative offset leaves extra characters, so the end is trimmed back to the display
			// length.
			if (SingletonObject<ManagesGame>.getInstance ().textLogDisplayOffset < 0) {
				incomingLog = incomingLog.Remove (SingletonObject<ManagesGame>.getInstance ().textLogDisplayLength, incomingLog.Length - SingletonObject<ManagesGame>.getInstance ().textLogDisplayLength);
			}
		}
		text.text = incomingLog;
	}
}
