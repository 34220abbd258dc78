/*
 * Adds a vertical force to the linked Rigidbody that ramps toward a downward pull once a player
 * has stayed in this trigger for delay seconds, and ramps back toward an upward push otherwise.
 * The trigger callbacks only set the entered and delayReached flags, and FixedUpdate reads them on
 * each physics step.
 */
using UnityEngine;

public class ChangeGravityOnTriggerEnter : MonoBehaviour {
    public Rigidbody toApplyStrength;
    public float delay;
    public float maxUpStrength;
    public float maxDownStrength;
    public float strengthChange;

    float actualStrength;

    bool entered;
    bool delayReached;

    float currentStay;



    void FixedUpdate()
    {
        if(entered && delayReached) {
            // actualStrength starts at 0 and moves by strengthChange per second; with
            // strengthChange 5 and a 0.02 s step, it moves 0.1 per step.
            actualStrength += strengthChange * Time.deltaTime;
        } else {
            actualStrength -= strengthChange * Time.deltaTime;
        }

        // The two checks hold the value between -maxUpStrength and maxDownStrength.
        if (actualStrength > maxDownStrength) {
            actualStrength = maxDownStrength;
        }

        if (actualStrength < (-1f) * maxUpStrength)
        {
            actualStrength = (-1f) * maxUpStrength;
        }

        // Scaling by mass makes the pull act as an acceleration whatever the body's mass, and a
        // negative actualStrength pushes upward.
        toApplyStrength.AddForce(Vector3.down * actualStrength * toApplyStrength.mass);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<IsPlayer>() != null)
        {
            entered = true;
            delayReached = false;
            currentStay = 0f;

        }


    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponent<IsPlayer>() != null)
        {
            entered = false;
            delayReached = false;
            currentStay = 0f;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (!delayReached)
        {
            if (other.gameObject.GetComponent<IsPlayer>() != null)
            {
                currentStay += Time.deltaTime;
                //check for delay
                if (currentStay >= delay)
                {
                    delayReached = true;
                }
            }
        }
    }

}
