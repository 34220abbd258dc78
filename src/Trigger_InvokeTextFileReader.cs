/*
 * Queues text scenes on the text generator found by its tag when run is called. Each file is
 * replaced by a translation in the current language when one exists, and an open menu is closed.
 * Unless repeat is set, run and leave each act only once.
 */
using UnityEngine;

public class Trigger_InvokeTextFileReader : MonoBehaviour {

	public TextScene[] scenes;
	TextFileReader readerTarget;
	public GameObject[] duplicates;
	public bool wasActivated;

	public void run(){
		if(wasActivated)
			return;
		// Without repeat the flag is set before any work, so even a run that adds nothing ends
		// further runs.
		if(!repeat){
			wasActivated = true;
		}

		readerTarget = GameObject.FindGameObjectWithTag("textGenerator").GetComponent<TextFileReader>();


		int counter = 0;
		for(int j = 0; j < duplicates.Length; j++){
			TextScene[] duplicateScenes = duplicates[j].GetComponent<Trigger_InvokeTextFileReader>().scenes;
			for(int k = 0; k < duplicateScenes.Length; k++){
				if(readerTarget.scenes.IndexOf(duplicateScenes[k]) == -1){
					counter++;
				}
			}
		}
		for(int k = 0; k < scenes.Length; k++){
			if(readerTarget.scenes.IndexOf(scenes[k]) == -1){
				counter++;
			}
		}
		// The count of missing scenes must equal duplicates.Length plus scenes.Length. For
		// example, with no duplicates and two scenes, both must be absent from the reader.
		if(counter == duplicates.Length+scenes.Length){

			if(scenes.Length > 0){
				readerTarget.skipablePause = 1.0f;
				for(int i = 0; i < scenes.Length; i++){
					scenes[i].inputFile = replaceWithTranslation(scenes[i].inputFile);
					readerTarget.scenes.Add(scenes[i]);
				}
				if(SingletonObject<ManagesGame>.getInstance().menuIsOpen){
					SingletonObject<ManagesGame>.getInstance().deactivateMenu();
				}
			}
		}
	}
	
	public TextAsset replaceWithTranslation(TextAsset inputFile){
		if (inputFile == null) {
			return null;
		}

		string p_language = SingletonObject<ManagesGame>.getInstance ().gameSettings.currentLanguage;
		
		// For language "en" and a file named "intro", the path is translations/en/intro_en.
		TextAsset p_result = Resources.Load<TextAsset>("translations/"+p_language+"/"+inputFile.name+"_"+p_language);
		
		// If no translation is emplemented, fall back to default
		if (p_result == null) {
			return inputFile;
		}
		
		return p_result;
	}


	public bool repeat;
	public bool finished;
	public void leave (){
		if(finished)
			return;

		if(!repeat){
			finished = true;
		}
		for(int i = 0; i < duplicates.Length; i++){
			InvokesTextFileReaderFile duplicateInvoker = duplicates[i].GetComponent<InvokesTextFileReaderFile>();
			duplicateInvoker.finished = true;
		}
	}
}
