using UnityEngine;
using System.Collections;

/// <summary>
/// Launch pad: one upward impulse on entry, then totalNumberOfAccelerations - 1 further pushes
/// spaced apart in time.
/// </summary>
public class IsAccelerationCube : MonoBehaviour
{
    public float initialForce;
    public float additionalForce;
    public int totalNumberOfAccelerations;
    public float timeBetweenAccelerationSteps;
    public int numberOfTimesAccelerated;
    // true when TimeBetweenAccelerationSteps is the same as Time.fixedDeltaTime
    public bool timeBetweenIsFixedDeltaTime;

	void Start ()
    {
	
	}

    void OnTriggerEnter(Collider other)
    {
        IsPlayer player = other.GetComponent<IsPlayer>();

        if(player != null)
        {
            IncreaseFallingSpeed fallSpeedRepresentation = other.GetComponent<IncreaseFallingSpeed>();

            SingletonObject<ManagesSound>.getInstance().playSound(Sounds.INTERSPACE_ONESHOT_13, 0.4f);
            // Impulse times mass equals a velocity change of initialForce, the same for any player
            // mass. The later steps use VelocityChange, which is also mass-independent.
            other.GetComponent<Rigidbody>().AddForce(transform.up * initialForce * other.GetComponent<Rigidbody>().mass, ForceMode.Impulse);

            if (fallSpeedRepresentation != null)
            {
                fallSpeedRepresentation.resetStrength();
            }

            // setze Multi-Jump zurueck
            SingletonObject<ManagesAbilities>.getInstance().multiJumpSettings.count = 0f;
            changeJumpType();

            // The initial impulse counts as step one. A total of 3 gives the impulse plus two more
            // pushes; 1 or less gives only the impulse.
            numberOfTimesAccelerated = 1;

            if (numberOfTimesAccelerated < totalNumberOfAccelerations) //check if additional force is needed during the total movement of the player
            {
                StartCoroutine(addAdditionalForceWithDelay(timeBetweenAccelerationSteps, other));
            }

        }
    }

    // even swaps between doublejump und triplejump animation. useful, because we always start the jump from another row, and therefore it looks nice if the jump types changes
    public void changeJumpType()
    {
        // 1 or 3 becomes 2, and 2 becomes 3. Any other JumpType value is left as it is.
        if (SingletonObject<ManagesPlayer>.getInstance().playerAnimator.GetInteger("JumpType") == 1 || SingletonObject<ManagesPlayer>.getInstance().playerAnimator.GetInteger("JumpType") == 3)
        {
            SingletonObject<ManagesPlayer>.getInstance().playerAnimator.SetInteger("JumpType", 2);
        }
        else if (SingletonObject<ManagesPlayer>.getInstance().playerAnimator.GetInteger("JumpType") == 2)
        {
            SingletonObject<ManagesPlayer>.getInstance().playerAnimator.SetInteger("JumpType", 3);
        }
    }

    /// <summary>
    /// On re-entry during a chain, the counter resets to 1. The running chain keeps counting from
    /// there alongside the new one.
    /// </summary>
    IEnumerator addAdditionalForceWithDelay(float seconds, Collider other) //adds additional force after given delay(see Coroutines)
    {
        // When this flag is set, the seconds argument is ignored and each step waits one fixed
        // physics step.
        if (timeBetweenIsFixedDeltaTime)
        {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        else
        {
            yield return new WaitForSeconds(seconds);
        }
        // Reset again before every push, so the extra falling speed does not work against the
        // launch.
        IncreaseFallingSpeed fallSpeedRepresentation = other.GetComponent<IncreaseFallingSpeed>();
        if (fallSpeedRepresentation != null)
        {
            fallSpeedRepresentation.resetStrength();
        }
        other.GetComponent<Rigidbody>().AddForce(transform.up * additionalForce, ForceMode.VelocityChange);
        numberOfTimesAccelerated += 1;

        if (numberOfTimesAccelerated < totalNumberOfAccelerations)
        { //rekursive method call, in order to add a multitude of additional forces(variable)
            StartCoroutine(addAdditionalForceWithDelay(timeBetweenAccelerationSteps, other));
        }

    }
}
