/*
 * Targets the current position plus an offset from the direction settings, then calls Move. The
 * offset can be scaled per axis by random factors and rotated into the mover's own rotation. It is
 * flattened when walking. If a ray along it hits something within 5 units, it is reversed and
 * quadrupled.
 */
using UnityEngine;

public class DirectionMovementController : BaseMovementController {

    public override void doMovement(MovementControllerSettings controllerSettings){
        
        Vector3 targetPosition = controllerSettings.currentPosition + getMovementDirection(controllerSettings);
        Move(controllerSettings, targetPosition);

    }

    private Vector3 getMovementDirection(MovementControllerSettings controllerSettings){
 
        Vector3 direction = controllerSettings.directionSettings.direction;

        if(controllerSettings.directionSettings.enableRandomness){
            // Each axis is multiplied by its own random factor between randomnessMin and
            // randomnessMax, so an axis that is 0 stays 0.
            direction = new Vector3(Random.Range(controllerSettings.directionSettings.randomnessMin.x, controllerSettings.directionSettings.randomnessMax.x) * direction.x,
                                    Random.Range(controllerSettings.directionSettings.randomnessMin.y, controllerSettings.directionSettings.randomnessMax.y) * direction.y,
                                    Random.Range(controllerSettings.directionSettings.randomnessMin.z, controllerSettings.directionSettings.randomnessMax.z) * direction.z);

        }

        if(controllerSettings.directionSettings.interpretation == MovementDirectionInterpretation.LOCAL_SPACE){
            direction = controllerSettings.currentRotation * direction;
        }


        if(controllerSettings.currentMovementMode == MovementModes.WALKING){
            direction.y = 0;
        }

        if(controllerSettings.directionSettings.avoidCollision){

            Vector3 newDir = Vector3.Normalize(direction);
            // The ray starts at the mover's position and only checks 5 units ahead along the
            // offset's direction.
            bool hasHit = Physics.Raycast(controllerSettings.currentPosition, newDir, 5);

            if(hasHit){
                // A hit turns (1,0,0) into (-4,0,0), pushing the target the other way.
                direction *= -4;
            }
        } 

        return direction;
    }
   
}
