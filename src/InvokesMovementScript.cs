/*
 * Queues this object's script steps on a target and switches that target to the scripted
 * controller. This happens on the first Update or the first trigger entry, depending on timePoint.
 */
using UnityEngine;

public class InvokesMovementScript : MonoBehaviour {

    public MovementScriptStep[] steps;
    public CanMove  invokationTarget;
    public ScriptInvokationTimePoint timePoint;

    /// <summary>
    /// Guards both automatic paths so the script is queued at most once. Direct calls to
    /// triggerScript skip this guard.
    /// </summary>
    private bool  invoked;


    void Update()
    {
        if(timePoint == ScriptInvokationTimePoint.ON_FIRST_UPDATE && !this.invoked){
            this.invoked = true;
            this.triggerScript();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(timePoint == ScriptInvokationTimePoint.ON_TRIGGER_ENTER && !this.invoked){
            this.invoked = true;
            this.triggerScript();
        }
    }


    public void triggerScript(){


        foreach(MovementScriptStep step in this.steps){

            this.invokationTarget.controllerSettings.scriptedSettings.addStep(step);

        }


        this.invokationTarget.controllerSettings.currentController = MovementControllers.SCRIPTED;


    }
}
