/*
 * Wanders by adding a random offset to the current position each call, then passes the target to
 * Move. Each axis's sign occasionally flips, and nonzero fixed components override the wander
 * direction. With returnHome set, the target switches to the first recorded position once the
 * mover strays beyond maxHomeDistance and stays there until it is back within minHomeDistance.
 */
using UnityEngine;

public class RandomMovementController : BaseMovementController{

    public override void doMovement(MovementControllerSettings controllerSettings){

        Vector3 targetPosition = this.computeTargetPosition(controllerSettings);
        Move(controllerSettings, targetPosition);

    }

    private Vector3 computeTargetPosition(MovementControllerSettings controllerSettings){

        // The integer Random.Range excludes 100, so each check has a 1 in 100 chance per call of
        // flipping that axis's sign.
        if (Random.Range(0,100) == 99)
            controllerSettings.randomSettings.randomDirection.x *= -1;

        if (Random.Range(0,100) == 99)
            controllerSettings.randomSettings.randomDirection.y *= -1;

        if (Random.Range(0,100) == 99)
            controllerSettings.randomSettings.randomDirection.z *= -1;
  
        // A nonzero fixed component replaces that axis of the wander direction on every call, and
        // 0 leaves the axis free.
        if(controllerSettings.randomSettings.fixedDirection.x != 0){
            controllerSettings.randomSettings.randomDirection.x = controllerSettings.randomSettings.fixedDirection.x;
        }  
        
        if(controllerSettings.randomSettings.fixedDirection.y != 0){
            controllerSettings.randomSettings.randomDirection.y = controllerSettings.randomSettings.fixedDirection.y;
        }  
        
        if(controllerSettings.randomSettings.fixedDirection.z != 0){
            controllerSettings.randomSettings.randomDirection.z = controllerSettings.randomSettings.fixedDirection.z;
        }     

        // Each axis gets a random factor from 0 to its randomness, times the direction value.
        // Randomness 2 with direction -1 gives an offset between -2 and 0.
        Vector3 direction = new Vector3(Random.Range(0, controllerSettings.randomSettings.randomness.x) * controllerSettings.randomSettings.randomDirection.x,
                                        Random.Range(0, controllerSettings.randomSettings.randomness.y) * controllerSettings.randomSettings.randomDirection.y,
                                        Random.Range(0, controllerSettings.randomSettings.randomness.z) * controllerSettings.randomSettings.randomDirection.z);


        Vector3 myPosition = controllerSettings.currentPosition;

        // The first call records the current position as home.
        if(!controllerSettings.randomSettings.homeVectorWasSet()){
            controllerSettings.randomSettings.setHomeVector(myPosition);
        }

        Debug.DrawRay(myPosition, direction);

        Vector3 toReturn = myPosition + direction;

        if(controllerSettings.randomSettings.returnHome){

            controllerSettings.randomSettings.distanceFromHome = Vector3.Distance(myPosition, controllerSettings.randomSettings.homeVector);

            // currentlyReturning keeps targeting home on later calls. With max 10 and min 2, a
            // mover at 10.5 heads home until measured under 2. The distance is taken before
            // moving, so the call that clears the flag still targets home.
            if(controllerSettings.randomSettings.distanceFromHome > controllerSettings.randomSettings.maxHomeDistance || controllerSettings.randomSettings.currentlyReturning){
                
                controllerSettings.randomSettings.currentlyReturning = true;
                toReturn = controllerSettings.randomSettings.homeVector;


                if(controllerSettings.randomSettings.distanceFromHome < controllerSettings.randomSettings.minHomeDistance){
                    controllerSettings.randomSettings.currentlyReturning = false;
                }

            }
           
        }
            
         return toReturn;   
    }
}
