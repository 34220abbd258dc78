/*
 * Loads another scene from a trigger, optionally after a delay and a fade to black. run takes
 * loadLevelLock and locks self-destruct and first-person view. fade starts an ambient fade-out and
 * a death watcher; if the player dies before loadLevel, fadeBack releases the locks and fades back
 * in. loadLevel can also store a location, a player rotation and camera angles in the game
 * manager, switch the save slot, or load a save game instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Trigger_LoadLevel : MonoBehaviour {

	bool wasActivated;
	bool finished;
	public bool repeat;
	public bool changeFadeColor;
	public Color newFadeColor;
	public Texture2D newBlackPixel;
	public bool fadeOut;
	public float fadeDelay;
	public float delay;
	public string level;
	public bool loadSaveGameLevel;
	public bool changeSaveGameSlot;
	public int savegameSlot;
	public Transform rememberLocation;
	public bool rememberRotation;
	public Vector3 overwriteRotation;
	public bool rememberCameraRotation;
	public Vector2 overwriteCameraRotation;
	public bool loadAsyncLoadedScene;
	public bool playAsOneShotLevel;
	public bool ignorePlayerDeath;
	public bool isDemoLevel;
	public bool loadAsyncAdditive;
	float originalAmbientVolume;
	/// <summary>
	/// Held from run until the load or fadeBack; loadLevel loads a scene only while it is still
	/// held.
	/// </summary>
	bool loadLevelLock;
	[HideInInspector]
	public List<AsyncOperation> loadedAsyncOperations = new List<AsyncOperation>();

	public void run(){
		if(!loadLevelLock){
			// finished is set by loadLevel, so without repeat a second run after loading does
			// nothing.
			if(repeat || !finished){
				SingletonObject<ManagesGame>.getInstance().selfDestructLock = true;
				loadLevelLock = true;
				SingletonObject<ManagesGame>.getInstance().cameraSettings.lockFirstPerson(true);
				if(fadeOut){
					if(fadeDelay > 0){
						StartCoroutine("fadeWithDelay");
					} else{
						fade ();
					}
				}
				// loadLevel is called at once only when there is neither a delay nor a fade.
				if(delay > 0){
					StartCoroutine("loadLevelWithDelay");
				} else{
					if(!fadeOut){
						loadLevel();
					}
				}

			}
		}
	}
	
	void loadLevel(){
		if(rememberLocation != null){
			SingletonObject<ManagesGame>.getInstance().rememberedLocation = rememberLocation.position;
		}
		if(rememberRotation){
			// A zero overwriteRotation means keep the player's current facing.
			if(overwriteRotation == new Vector3(0, 0, 0)){
				SingletonObject<ManagesGame>.getInstance().rememberedRotation = SingletonObject<ManagesPlayer>.getInstance().player.transform.rotation;
				// The quaternion's x and z parts are zeroed directly, not its Euler angles, and the
				// rest normalized below: what is kept is the turn about the vertical axis.
				SingletonObject<ManagesGame>.getInstance().rememberedRotation.x = 0;
				SingletonObject<ManagesGame>.getInstance().rememberedRotation.z = 0;
			} else{
				SingletonObject<ManagesGame>.getInstance().rememberedRotation = Quaternion.Euler(overwriteRotation);
				SingletonObject<ManagesGame>.getInstance().rememberedRotation.x = 0;
				SingletonObject<ManagesGame>.getInstance().rememberedRotation.z = 0;
			}
			SingletonObject<ManagesGame>.getInstance().rememberedRotation.Normalize();
		}
		if(rememberCameraRotation){
			// A zero overwriteCameraRotation means take the camera's current follow angles: x gets
			// the horizontal angle, y the vertical one.
			if(overwriteCameraRotation == new Vector2(0, 0)){

				SingletonObject<ManagesGame>.getInstance().rememberedCameraRotation.x = 
					SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.followHorizontalAngle;
				SingletonObject<ManagesGame>.getInstance().rememberedCameraRotation.y = 
					SingletonObject<ManagesCamera>.getInstance().cameraMove.controllerSettings.followingSettings.followVerticalAngle;
	
			} else{
				SingletonObject<ManagesGame>.getInstance().rememberedCameraRotation.x = overwriteCameraRotation.x;
				SingletonObject<ManagesGame>.getInstance().rememberedCameraRotation.y = overwriteCameraRotation.y;
				
			}
		}
		if(loadSaveGameLevel){
			SingletonObject<ManagesGame>.getInstance().loadSaveGame(savegameSlot);
		} else{
			// fadeBack clears loadLevelLock, so a death during the wait sends control to the else
			// branch unless ignorePlayerDeath is set.
			if(loadLevelLock && (!SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.hasDied() || ignorePlayerDeath)){
				if(changeSaveGameSlot){
					SingletonObject<ManagesGame>.getInstance().currentSaveGameSlot = savegameSlot;
				}

				loadLevelLock = false;
				// Stops the ambient fade and death-watch loops before the scene changes.
				StopAllCoroutines();
				// A pending one-shot level ends here: the flag is cleared, settings_start loads
				// instead of level, and the return skips setting finished.
				if(SingletonObject<ManagesGame>.getInstance().playOneShotLevel){
					SingletonObject<ManagesGame>.getInstance().playOneShotLevel = false;
					SceneManager.LoadScene("settings_start");
					return;
				} else{
					if(playAsOneShotLevel){
						SingletonObject<ManagesGame>.getInstance().playOneShotLevel = true;
					}
					if(isDemoLevel){
						SingletonObject<ManagesGame>.getInstance().isDemoActive = true;
					}
					if(!loadAsyncLoadedScene){
						if(!loadAsyncAdditive){
							SceneManager.LoadScene(level);
						} else{	
							AsyncOperation ao = SceneManager.LoadSceneAsync(level, LoadSceneMode.Additive);
							loadedAsyncOperations.Add(ao);
						}
					}else{
						// Lets the scene already held in asyncLoadedScene activate; level is not
						// used on this path.
						SingletonObject<ManagesGame>.getInstance().asyncLoadedScene.allowSceneActivation = true;
					}
				}
			} else{
				if(fadeOut){
					StopAllCoroutines();
					fadeBack();
				}
			}
		}

		// Reached after a scene load, after a save game load and after an aborted load alike, so
		// without repeat, finished blocks later runs in every one of these cases.
		wasActivated = true;
		finished = true;
	}
	
	public IEnumerator fadeOutAmbient() {

		yield return new WaitForSeconds(0.1f);
		// Lowers the ambient volume by 0.025 every 0.1 s; from 1.0 it reaches 0 after 40 steps,
		// about 4 s.
		SingletonObject<ManagesSound>.getInstance().ambientSource.volume -= 0.025f;
		if(!SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.hasDied() || ignorePlayerDeath){
			if(SingletonObject<ManagesSound>.getInstance().ambientSource.volume > 0f){
				StartCoroutine("fadeOutAmbient");
			} else{
				SingletonObject<ManagesSound>.getInstance().ambientSource.volume = 0f;
			}
		} else{
			// If the player died, the volume saved in fade comes back.
			SingletonObject<ManagesSound>.getInstance().ambientSource.volume = originalAmbientVolume;
		}
	}
	
	void fade(){
		// Saved here so that a death during the fade can restore it.
		originalAmbientVolume = SingletonObject<ManagesSound>.getInstance().ambientSource.volume;
		StartCoroutine("fadeOutAmbient");
		StartCoroutine("checkForBreak");
		GameObject fileReaderObject = GameObject.FindGameObjectWithTag("textGenerator");
		if(fileReaderObject != null){
			if(changeFadeColor) {
				fileReaderObject.GetComponent<TextFileReader>().blackPixelColor = newFadeColor;
				fileReaderObject.GetComponent<TextFileReader>().blackPixel = newBlackPixel;
			}
			fileReaderObject.GetComponent<TextFileReader>().fadeToBlack = true;
			fileReaderObject.GetComponent<TextFileReader>().fadeBackground = true;
		} else{
			Debug.Log("No Text-Generator found, no fadeout possible.");
		}
	}
	public IEnumerator checkForBreak(){
		yield return new WaitForSeconds(0.1f);
		// Polls every 0.1 s until the player dies; each pass starts the next one, and otherwise
		// only StopAllCoroutines in loadLevel ends it.
		if(!ignorePlayerDeath && SingletonObject<ManagesPlayer>.getInstance().playerAliveStatus.hasDied()){
			fadeBack();
		}else{
			StartCoroutine("checkForBreak");
		}
	}
	
	void fadeBack(){
		// Undoes what run and fade set: the locks go off and the generator fades from black back
		// to white.
		loadLevelLock = false;
		SingletonObject<ManagesGame>.getInstance().cameraSettings.lockFirstPerson(false);
		SingletonObject<ManagesGame>.getInstance().selfDestructLock = false;
		GameObject fileReaderObject = GameObject.FindGameObjectWithTag("textGenerator");
		if(fileReaderObject){
			fileReaderObject.GetComponent<TextFileReader>().fadeToBlack = false;
			fileReaderObject.GetComponent<TextFileReader>().fadeToWhite = true;
			fileReaderObject.GetComponent<TextFileReader>().blackScreenValue = 0;
		}
	}

	public IEnumerator fadeWithDelay(){
		yield return new WaitForSeconds(fadeDelay);
		fade ();
	}
	
	public IEnumerator loadLevelWithDelay() {
		yield return new WaitForSeconds(delay);
		loadLevel();
	}

	public void leave(){
		wasActivated = false;
	}
}
