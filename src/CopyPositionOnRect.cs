/*
 * Sets this object's local position from a target's movement away from targetInitialCenter, scaled
 * down and clamped to a rectangle. It updates at up to 100 Hz and holds still while the menu is
 * open.
 */
using UnityEngine;

public class CopyPositionOnRect : MonoBehaviour {
	public Transform followTarget;
	public Vector3 targetInitialCenter;
	public float movementFactor = 0.2f;

	[Header("Boundary Rectangle")]
	public float top;
	public float bottom;
	public float left;
	public float right;

	// Use this for initialization
	void Start () {
	
	}
	
	float timeOver;
	/// <summary>
	/// With a fixed step of 0.02 s the threshold is passed on every call, so the physics step caps
	/// the real rate.
	/// </summary>
	float updateTime = 0.01f; // 100 Hz Update

	void FixedUpdate () {
		if (SingletonObject<ManagesGame>.getInstance().menuIsOpen == true) {
			return;
		}
		timeOver += 1f * Time.deltaTime;
		
		if (timeOver >= updateTime) {
			UpdateStep();
			timeOver = 0f;
		}
	}

	void UpdateStep() {
		Vector3 currentPos = followTarget.position;
		Vector3 currentDeviation = currentPos - targetInitialCenter;
		Vector3 newPosition = targetInitialCenter;
		newPosition.x = newPosition.x + (currentDeviation.x * movementFactor);
		// World X maps to local X, and world Z maps to local Y with its sign flipped. Example:
		// with movementFactor 0.2 and the target 10 units along +z from the centre, y becomes
		// center.y - 2 before clamping.
		newPosition.y = newPosition.y - (currentDeviation.z * movementFactor);


		// The bounds are offsets from targetInitialCenter, not absolute coordinates.
		newPosition.x = Mathf.Clamp (newPosition.x, targetInitialCenter.x + left, targetInitialCenter.x + right);
		newPosition.y = Mathf.Clamp (newPosition.y, targetInitialCenter.y + bottom, targetInitialCenter.y + top);

		this.transform.localPosition = newPosition;

	}
}
