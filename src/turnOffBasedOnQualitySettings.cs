/*
 * At start, deactivates the object if the current quality type appears in disableInQuality; an
 * empty array leaves it active.
 */
using UnityEngine;

public class TurnOffBasedOnQualitySettings : MonoBehaviour {

	public ManagesGame.QualitySettingsType[] disableInQuality;

	void Start () {
		for(int i = 0; i < disableInQuality.Length; i++) {
			if(SingletonObject<ManagesGame>.getInstance().gameSettings.currentQualityType == disableInQuality[i]) {
				this.gameObject.SetActive(false);
			}
		}

	}
}
