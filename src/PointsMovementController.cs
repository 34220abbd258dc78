/*
 * Moves toward a sequence of points from the points settings. Each call first advances to the next
 * point once within toleranceDistance of the current one, then moves toward whichever point is now
 * current. A reached point is therefore left within the same call. In walking mode the point's
 * height is replaced by the mover's own, so only horizontal distance counts for arrival and
 * movement.
 */
using UnityEngine;

public class PointsMovementController : BaseMovementController {

    public override void doMovement (MovementControllerSettings controllerSettings) {

        this.checkForPointReached(controllerSettings);
        this.moveToNextPoint(controllerSettings);

    }

    private bool checkForPointReached(MovementControllerSettings controllerSettings){

        Vector3 currentPosition = controllerSettings.currentPosition;
        Vector3 currentTargetPoint = controllerSettings.pointsSettings.getCurrentPoint();
        float toleranceDistance = controllerSettings.pointsSettings.toleranceDistance;

        if(controllerSettings.currentMovementMode == MovementModes.WALKING){
            currentTargetPoint.y = currentPosition.y;
        }

        if(Vector3.Distance(currentPosition, currentTargetPoint) <= toleranceDistance){
            controllerSettings.pointsSettings.nextPoint();
            return true;
        }

        return false;
    }

    private void moveToNextPoint(MovementControllerSettings controllerSettings){

        Vector3 currentTargetPoint = controllerSettings.pointsSettings.getCurrentPoint();

        if(controllerSettings.currentMovementMode == MovementModes.WALKING){
            currentTargetPoint.y = controllerSettings.currentPosition.y; 
        }

        Move(controllerSettings, currentTargetPoint);

    }
}
