/*
 * Drives an object through queued script steps, each targeting a transform's position. Every call
 * it first checks whether the current step's target is within toleranceDistance. If so, it adds
 * the step's pause and the general pause to the pending pause, runs the step's finished action and
 * advances. Movement toward the current step happens only when no pause is pending and a step
 * remains; with no steps left Move is not called.
 */
using UnityEngine;

public class ScriptedMovementController : BaseMovementController {

    public override void doMovement(MovementControllerSettings controllerSettings){

        this.checkForPointReached(controllerSettings);

        if(!this.isOnPause(controllerSettings)){
            if(this.isNextStepAvailable(controllerSettings)){

                Vector3 nextTargetPosition = this.getTargetPosition(controllerSettings);
                Move(controllerSettings, nextTargetPosition);
            }
        }
    }

    private void checkForPointReached(MovementControllerSettings controllerSettings){

        MovementScriptStep actualStep = controllerSettings.scriptedSettings.getActualStep();

        if(actualStep == null)
            return;
        
        
        Vector3 currentPosition = controllerSettings.currentPosition;
        Vector3 currentTargetPoint = actualStep.targetPosition.position;
        
        
        // Walking ignores height, so a target above or below still counts as reached.
        if(controllerSettings.currentMovementMode == MovementModes.WALKING){
            currentTargetPoint.y = currentPosition.y; 
        }


        float toleranceDistance = controllerSettings.scriptedSettings.toleranceDistance;

        if(Vector3.Distance(currentPosition, currentTargetPoint) <= toleranceDistance){
            // Pauses add up: pauseAfterStep 1 plus pauseBetweenSteps 0.5 holds the mover for about
            // 1.5 seconds.
            controllerSettings.scriptedSettings.pauseToReach +=  actualStep.pauseAfterStep;
            controllerSettings.scriptedSettings.pauseToReach += controllerSettings.scriptedSettings.pauseBetweenSteps;



            // The action runs before advancing, so an action such as ChangeControllerTypeAction
            // takes effect in the same call the step completes.
            if(actualStep.finishedAction != null){
                actualStep.finishedAction.onScriptStepFinished();
            }


            controllerSettings.scriptedSettings.nextStep();


        }
    }

    private bool isNextStepAvailable(MovementControllerSettings controllerSettings){

        MovementScriptStep currentStep = controllerSettings.scriptedSettings.getActualStep();


        if(currentStep == null)
            return false;

        return true;
    }

    /// <summary>
    /// Time accumulates in currentPause. Once it exceeds pauseToReach, both reset to 0 and movement
    /// resumes. With pauseToReach 0, any positive deltaTime ends the pause at once.
    /// </summary>
    private bool isOnPause(MovementControllerSettings controllerSettings){

        float currentPause = controllerSettings.scriptedSettings.currentPause;
        float pauseToReach = controllerSettings.scriptedSettings.pauseToReach;

        currentPause += Time.deltaTime;

        if(currentPause > pauseToReach){
            controllerSettings.scriptedSettings.currentPause = 0;
            controllerSettings.scriptedSettings.pauseToReach = 0;
            return false;
        }
        else{
            controllerSettings.scriptedSettings.currentPause = currentPause;
        }
        return true;
    }

    private  Vector3 getTargetPosition(MovementControllerSettings controllerSettings){

        // Reached only after isNextStepAvailable confirmed a current step exists.
        Vector3 targetPosition = controllerSettings.scriptedSettings.getActualStep().targetPosition.position;



        if(controllerSettings.currentMovementMode == MovementModes.WALKING){
            targetPosition.y = controllerSettings.currentPosition.y; 
        }

        return targetPosition;
    }
}
