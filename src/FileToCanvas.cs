/*
 * Fills a UI Text with either a text asset or the game's current objective, replacing each keyword
 * with a persistent store value or a fixed string. When refresh is set, the text is rebuilt on a
 * timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class FileToCanvas : MonoBehaviour {

	Text text;
	public TextAsset inputFile;
	private string inputString;
	public bool useCurrentObjective;

	public string[] keywords;
	public PersistentVariables[] replacements;
	public string[] fixedReplacements;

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

	void Start () {
		text = GetComponent<Text> ();
		if(!useCurrentObjective)
			inputString = inputFile.ToString ();
		else
			inputString = SingletonObject<ManagesGame>.getInstance().currentObjective;
		for (int i = 0; i < keywords.Length; i++) {
			if (replacements.Length > 0) {
				// keywords[i] pairs with replacements[i] and fixedReplacements[i], so each
				// non-empty array needs at least as many entries as keywords. When both arrays are
				// filled, the persistent value replaces the keyword first.
				inputString = inputString.Replace (keywords [i], SingletonObject<ManagesGame>.getInstance().getPersistentStoreVariable (replacements [i]).ToString ());
			}
			if (fixedReplacements.Length > 0) {
				inputString = inputString.Replace (keywords [i], fixedReplacements [i]);
			}
		}
		text.text = inputString;
	}
}
