/*
 * On a finished script step, switches the target's active movement controller to toSet.
 */
using UnityEngine;

public class ChangeControllerTypeAction : ScriptStepFinishedAction {

    public CanMove target;
    public MovementControllers toSet;

    public override void onScriptStepFinished ()
    {
        target.controllerSettings.currentController = this.toSet;
    }
}
