using UnityEngine;

public class AddAchievement : MonoBehaviour {

	public string achievement;

	// Use this for initialization
	void Start () {
		// Grants the named achievement once, when this object first starts.
		SingletonObject<ManagesGame>.getInstance().addSteamAchievement(achievement);
	}
}
public class SteamConnector : MonoBehaviour {
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
}
