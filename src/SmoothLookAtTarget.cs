/*
 * Turns this object toward target by at most maximumTurnAngle degrees per call, optionally only
 * around the vertical axis.
 */
using UnityEngine;

public class SmoothLookAtTarget : MonoBehaviour
{
    public Transform target;
    public float maximumTurnAngle;
    //whether the height difference to the target is ignored or not.
    public bool ignoreHeightDifference;

    void Update()
    {
        // The angle is not scaled by Time.deltaTime, so the turn rate per second rises with the
        // frame rate.
        apply(transform, target, maximumTurnAngle, ignoreHeightDifference);

    }

    public static void apply(Transform itself, Transform target, float maximumTurnAngle, bool ignoreY)
    {
        Vector3 normal = target.position - itself.position;
        
        if(ignoreY) {
            normal.y = 0f;
        }
        
        // The direction is zero when the target sits at the same spot, or straight above or below
        // when the height is ignored, and then the rotation is left as it is.
        if(normal == Vector3.zero) {
            return;
        }
        Quaternion rot = Quaternion.LookRotation(normal);
        itself.rotation = Quaternion.RotateTowards(itself.rotation, rot, maximumTurnAngle);
    }
}
