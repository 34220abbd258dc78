/*
 * Base class for components that a MovementScriptStep holds as its finishedAction.
 */
using UnityEngine;

public abstract class ScriptStepFinishedAction : MonoBehaviour {

	public abstract void onScriptStepFinished();

}
