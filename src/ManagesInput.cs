/*
 * Singleton that scans input every frame. For each InputCases value it reads every allowed
 * InputCase axis mapped to it and stores the strongest one, which getInput returns. It also
 * chooses between joystick and keyboard, letting some axes switch that choice, and keeps the
 * cursor's lock and visibility matched to mouseDisplay.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagesInput : SingletonObject<ManagesInput> {
	public MouseDisplayState mouseDisplay;
	public InputCase[] inputs;
	Dictionary<InputCases,float> inputValues;
	public bool usesJoystick;
	public bool forceKeyboard;
	
	protected override void OnStart () {
		base.OnStart();


		// Joystick use is decided only at start and only when a joystick name is reported.
		// forceKeyboard can later change what useKeyboardInput returns without touching
		// usesJoystick.
		if (Input.GetJoystickNames().Length > 0) {
			if (forceKeyboard) {
				usesJoystick = false;
			} else {
				usesJoystick = true;

			}

		}
		// The dictionary must exist before scanInput, which adds an entry for every enum value.
		inputValues = new Dictionary<InputCases,float>();
		scanInput ();
		catchMouse();

	}

	protected override void OnUpdate () {
		base.OnUpdate();
		scanInput ();
		setMouseState();

		catchMouse();
	}

	/// <summary>
	/// Sets visibility to the opposite state and then back, ending on the state that mouseDisplay
	/// asks for.
	/// </summary>
	public void toggleMouseStateForLinux() {
		switch (mouseDisplay) {
			case MouseDisplayState.HIDDEN:
			Cursor.visible = true;
			Cursor.visible = false;
			break;
			case MouseDisplayState.VISIBLE:
			Cursor.visible = false;
			Cursor.visible = true;
			break;
		}
	}
	
	void catchMouse () {
		switch (mouseDisplay) {
			case MouseDisplayState.HIDDEN:
			Cursor.lockState = CursorLockMode.Locked;
			break;
			case MouseDisplayState.VISIBLE:
			Cursor.lockState = CursorLockMode.None;
			break;
		}
	}
	
	void setMouseState () {
		switch (mouseDisplay) {
		case MouseDisplayState.HIDDEN:
			Cursor.visible = false;
			break;
		case MouseDisplayState.VISIBLE:
			Cursor.visible = true;
			break;
		}
	}

	void scanInput() {
		foreach (InputCases value in UtilityFunctions.getEnumCollection<InputCases>() ) {
			if (inputValues.ContainsKey(value)) {
				inputValues[value] = computeInputValue (value);
			} else {
				inputValues.Add (value,computeInputValue (value));
			}
		}
	}

	float computeInputValue (InputCases targetInput) {
		float highestValue = 0f;

		foreach (InputCase inputCase in inputs) {
			bool allowThis = true;
			// Only notMac is checked here; a case with it set is never read.
			if (inputCase.notMac) {
				allowThis = false;
			}

			if (inputCase.inputCase == targetInput && inputCase.allowed && allowThis) {
				float currentValue = Input.GetAxis (inputCase.axisName);
				// The comparison is by magnitude but the sign is kept: axes of 0.3 and -0.8 for
				// one input give -0.8. Ties keep the earlier case, and all-zero axes give 0.
				if (Mathf.Abs (currentValue) > Mathf.Abs (highestValue)) {
					highestValue = currentValue;

					// The device toggle happens only when this axis is the strongest so far in the
					// loop, so an idle device does not flip forceKeyboard.
					if (inputCase.togglesGamepad) {
						forceKeyboard = false;
					}
					if (inputCase.togglesKeyboard) {
						forceKeyboard = true;
					}


				}
			}

		}
		return highestValue;
	}

	public bool useKeyboardInput() {
		if (!usesJoystick || forceKeyboard) {
			return true;
		}
		return false;
	}

	public float getInput (InputCases input) {
		if (inputValues != null && inputValues.Keys.Count > 0) {
			// After the first scan the dictionary holds every enum value, so the lookup finds a
			// key; before OnStart runs, this returns 0.
			return inputValues[input];
		} else {
			return 0f;
		}
	}

}


[System.Serializable]
public class InputCase {
	public string description;
	public string axisName;
	public bool allowed;
	public bool notLinux;
	public bool notWindows;
	public bool notMac;
	public InputCases inputCase;
	public bool togglesGamepad;
	public bool togglesKeyboard;
}
