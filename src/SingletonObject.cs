using UnityEngine;

/// <summary>
/// One live instance per T, registered in Awake. A destroyed instance reads as null and is
/// looked up again in the scene.
/// </summary>
public class SingletonObject<T> : MonoBehaviour where T : SingletonObject<T> {
	static T instance;

	protected void Awake() {
		if (instance == null) {
			instance = (T)this;
		}
	}

	protected void Start() {
		OnStart();
	}

	protected void Update() {
		OnUpdate();
	}

	protected virtual void OnStart() {
	}

	protected virtual void OnUpdate() {
	}

	public static T getInstance() {
		if (instance == null) {
			Object[] found = FindObjectsOfType(typeof(T));
			instance = (found.Length > 0) ? (T)found[0] : null;
		}
		return instance;
	}
}
