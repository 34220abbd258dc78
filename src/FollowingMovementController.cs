/*
 * Places a follower at a set distance from a followed transform, along a direction built from
 * vertical and horizontal angles. The distance can grow with player speed and is cut to the
 * nearest blocking hit. It is then multiplied by a safety factor unless noSafety is set, and the
 * result goes to Move.
 */
using UnityEngine;

public class FollowingMovementController : BaseMovementController {

    public override void doMovement(MovementControllerSettings controllerSettings){

        Vector3 targetPosition = this.computeTargetPosition(controllerSettings);
        Move(controllerSettings, targetPosition);
    }


    private Vector3 computeTargetPosition(MovementControllerSettings controllerSettings){

        Vector3 origin = controllerSettings.followingSettings.toFollow.position;

        float verticalAngle = controllerSettings.followingSettings.followVerticalAngle;
        float horizontalAngle = controllerSettings.followingSettings.followHorizontalAngle;

        float distance = controllerSettings.followingSettings.followDistance;
   
        float followSafety = controllerSettings.followingSettings.followSafety;
        float stepWidth = controllerSettings.followingSettings.stepWidth;
        bool noSafety = controllerSettings.followingSettings.noSafety;

        // Starts at +Z, tilts about the left axis by the vertical angle, then turns about world up
        // by the horizontal angle. With both angles at 0 the follower sits along +Z from the
        // target.
        Vector3 directionNormalized = new Vector3(0,0,1);
        
        directionNormalized = (Quaternion.AngleAxis(verticalAngle, Vector3.left)) * directionNormalized;
        directionNormalized = (Quaternion.AngleAxis(horizontalAngle, Vector3.up)) * directionNormalized;

        // Flattening happens before Normalize, so in walking mode the whole distance is
        // horizontal.
        if(controllerSettings.currentMovementMode == MovementModes.WALKING){
            directionNormalized.y = 0;
        }

        directionNormalized.Normalize();

        float followDistance = distance;


        if(controllerSettings.followingSettings.zoomOutByPlayerVelocity){

            // Above speed 2, speed / 10 clamped to 1..15 is added. At speed 30 the distance grows
            // by 3, and at speed 5 by 1.
            if(SingletonObject<ManagesPlayer>.getInstance().playerPhysicsController.velocity.magnitude > 2){
                followDistance +=  Mathf.Clamp(SingletonObject<ManagesPlayer>.getInstance().playerPhysicsController.velocity.magnitude / 10, 1, 15);
            }

        }

        // The ray only reaches the base distance, not the zoomed-out one, so obstacles beyond the
        // base distance do not shorten it.
        RaycastHit[] raycastHits = Physics.RaycastAll(origin, directionNormalized, distance);

        foreach(RaycastHit raycastHit in raycastHits){

            // Hits on these tags are skipped, so the followed character, AI entities and camera
            // objects never pull the follower in.
            if( raycastHit.collider.gameObject.tag != "CameraIgnoreCollide" &&
                raycastHit.collider.gameObject.tag != "AI_Entity" &&
                raycastHit.collider.gameObject.tag != "Player" &&
                raycastHit.collider.gameObject.tag != "CameraCarrier" &&
                raycastHit.collider.gameObject.tag != "CameraFollow"){

                followDistance = Mathf.Min(followDistance, raycastHit.distance);

            }
        }


         
        // Scaling applies only when a hit shortened the distance. A hit at 4 with safety 0.9 gives
        // 3.6.
        if(followDistance < distance)
            followDistance *= followSafety;

        // noSafety discards both the obstacle shortening and the speed zoom-out and uses the base
        // distance.
        if(noSafety)
            followDistance = distance;
       
        

        Vector3 toReturn = origin + directionNormalized * followDistance;

        return toReturn;
    }
}
