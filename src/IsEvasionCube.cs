/*
 * Moves this object away from the player while the evasion power-up is active and the player is
 * within activationDistance of this collider's bounds. FixedUpdate runs UpdateStep once every
 * updateInterval seconds, and UpdateStep calls run or leave. run pushes the body away and, on its
 * first call, adds or unfreezes a Rigidbody; leave undoes that once, guarded by the entered flag.
 */
using UnityEngine;

public class IsEvasionCube : MonoBehaviour
{
    public float activationDistance=8f;
    public Rigidbody body;
    public bool removeKinematic;
    public bool resetOnLeave;
    public bool removeRigidbodyOnLeave;
    public bool push=true;
    public float pushStrength=2f;
    public float updateInterval=0.2f;

    bool entered;
    Collider myCollider;

    float timeOver;

    void FixedUpdate()
    {
        timeOver += 1f * Time.deltaTime;
        // With updateInterval 0.2 and a 0.02 s physics step, the check runs about every tenth
        // step.
        if(timeOver >= updateInterval) {
            UpdateStep();
            timeOver = 0f;
        }
    }

    // Use this for initialization
    void Start ()
    {
        myCollider = GetComponent<Collider>();
    }

    private void UpdateStep()
    {
        if(!SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(PowerUpTypes.EVASION))
        {
            leave();
            return;
        }

        if(distanceToNearestPoint()<activationDistance)
        {
            run();
        } else
        {
            leave();
        }
    }

    private float distanceToNearestPoint()
    {
        // The distance is measured to the nearest point of the collider's bounding box, so it is
        // zero when the player is inside those bounds.
        Vector3 closestPoint=myCollider.ClosestPointOnBounds(SingletonObject<ManagesPlayer>.getInstance().player.transform.position);
        return Vector3.Distance(closestPoint,SingletonObject<ManagesPlayer>.getInstance().player.transform.position);
    }

	public void run ()
    {
        // The push repeats on every run call after the body exists, so a player who stays close
        // causes one push per interval.
        if(body!=null && push)
        {
            body.AddForce((transform.position-SingletonObject<ManagesPlayer>.getInstance().player.transform.position).normalized*pushStrength,ForceMode.Impulse);
        }

        if(entered)
        {
            return;
        }

        entered=true;
        if(body==null)
        {
           // A created body starts kinematic with no gravity, and a kinematic body ignores
           // AddForce, so it only moves if removeKinematic is set.
           body=gameObject.AddComponent<Rigidbody>();
           body.isKinematic=true;
           body.mass=1f;
           body.drag=2f;
           body.angularDrag=0.05f;
           body.useGravity=false;
           body.collisionDetectionMode=CollisionDetectionMode.ContinuousDynamic;
        }
        if(removeKinematic)
        {
            body.isKinematic=false;
        }
	}

    public void leave ()
    {
        if(!entered)
        {
            return;
        }

        if(body==null)
        {
            return;
        }

        entered=false;

        if(removeRigidbodyOnLeave)
        {
            // Once destroyed, body compares equal to null under Unity's null check, so a later run
            // adds a fresh Rigidbody.
            Destroy(body);
            return;
        }

        if(removeKinematic)
        {
            body.isKinematic=true;
        }

        if(resetOnLeave)
        {
            body.velocity=Vector3.zero;
        }
    }
}
