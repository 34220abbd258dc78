/*
 * Knocks a player, or optionally an AI entity, away from this trigger along the normal of the
 * firewallCollider surface between them. The push is an impulse followed by optional timed
 * velocity changes. OnTriggerEnter applies the power-up gating, emits particles and gets the
 * direction from returnNormalOfCollider, then zeroes the body's velocity and applies initialForce.
 * addAdditionalForceWithDelay adds additionalForce every timeBetweenAccelerationSteps until
 * totalNumberOfAccelerations steps are done, and applyForceToSelf pushes a linked body the
 * opposite way at each step.
 */
using UnityEngine;
using System.Collections;

public class IsFirewallCube : MonoBehaviour
{
    public float initialForce;
    public float additionalForce;
    public int totalNumberOfAccelerations;
    public float timeBetweenAccelerationSteps;
    public int numberOfTimesAccelerated;

    private bool wasTriggered = false;
    private bool debug = false;

    public bool applyForceToSelf = false;
    public Rigidbody self;

    public bool recognizePowerUp = false;
    public bool requirePowerUp = false;
    public PowerUpTypes powerUp;

    public bool useDistanceVector = false;
    private Vector3 debugDirection;
    private Vector3 debugPosition;

    public ParticleSystem[] activationParticles;

    public int particles = 20;

    public bool applyToAIEntities = false;

    private Collider myBox;
    private Rigidbody otherBody;

    // Use this for initialization
    void Start()
    {
        myBox = GetComponent<Collider>();
    }

    // Update is called once per frame
    void Update()
    {
        if (wasTriggered)
        {
            Debug.DrawRay(debugPosition, debugDirection, Color.red);
        }
    }

    private Vector3 returnNormalOfCollider(Vector3 playerPosition, Vector3 colliderPosition)
    {
        bool found = false;
        Vector3 result = new Vector3(0f, 0f, 0f);

        // The ray runs from the entering object to this collider's position and stops at their
        // distance; the last firewallCollider hit in the array supplies the normal.
        RaycastHit[] hits = Physics.RaycastAll(playerPosition, colliderPosition - playerPosition, Vector3.Distance(playerPosition, colliderPosition));
        debugPosition = colliderPosition;
        debugDirection = colliderPosition - playerPosition;

        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit hit = hits[i];

            if (hit.collider.gameObject.tag == "firewallCollider")
            {
                result = hit.normal;
                found = true;
            }
        }

        // useDistanceVector swaps in the unit vector from this object to the entering one, but a
        // firewallCollider hit is still needed for that vector to be returned.
        if (useDistanceVector)
        {
            result = playerPosition - colliderPosition;
            result = result.normalized;
        }

        if (found)
        {
            return result;
        }
        else
        {
            // (100,100,100) marks the case with no firewallCollider hit; a real result has length
            // at most 1, so it never equals this marker.
            return new Vector3(100f, 100f, 100f); //invalid
        }
    }

    void OnTriggerEnter(Collider other)
    {
        IsPlayer player = other.GetComponent<IsPlayer>();

        // recognizePowerUp lets the active power-up switch the firewall off, and requirePowerUp
        // makes it work only while that power-up is active; both test the same powerUp.
        if (recognizePowerUp && SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(powerUp))
        {
            return;
        }

        if (requirePowerUp && !SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(powerUp))
        {
            return;
        }

        AI_Entity aiEntity = other.GetComponent<AI_Entity>();

        if (player != null || (applyToAIEntities && aiEntity != null))
        {

            for(int i = 0; i < activationParticles.Length; i++)
            {
                activationParticles[i].Emit(particles);
            }

            IncreaseFallingSpeed fallSpeedRepresentation = other.GetComponent<IncreaseFallingSpeed>();

            if (fallSpeedRepresentation != null)
            {
                fallSpeedRepresentation.resetStrength();
            }
            Vector3 direction = returnNormalOfCollider(other.transform.position, myBox.transform.position);
            if (direction == new Vector3(100f, 100f, 100f)) //100 100 100 means wrong(not valid) normale
            {
                return;
            }
            if (debug)
            {
                wasTriggered = true;
            }
            otherBody = other.GetComponent<Rigidbody>();

            // Clearing the velocity first makes the knock-back independent of the incoming speed;
            // an impulse scaled by mass gives a speed change of exactly initialForce.
            otherBody.velocity = Vector3.zero;

            otherBody.AddForce(direction * initialForce * other.GetComponent<Rigidbody>().mass, ForceMode.Impulse);

            if (applyForceToSelf)
            {
                self.AddForce(-direction * initialForce * self.mass, ForceMode.Impulse);
            }
            // The entry impulse counts as step one, so with totalNumberOfAccelerations 3, two more
            // pushes follow.
            numberOfTimesAccelerated = 1;

            if (numberOfTimesAccelerated < totalNumberOfAccelerations) //check if additional force is needed during the total movement of the player
            {
                StartCoroutine(addAdditionalForceWithDelay(timeBetweenAccelerationSteps, direction, other, numberOfTimesAccelerated));
            }

        }
    }

    /// <summary>
    /// Later steps push the body that started the chain and count its own steps, so another entry
    /// meanwhile starts a chain of its own.
    /// </summary>
    IEnumerator addAdditionalForceWithDelay(float seconds, Vector3 direction, Collider other, int accelerated) //adds additional force after given delay(see Coroutines)
    {
        yield return new WaitForSeconds(seconds);
        // VelocityChange adds additionalForce as speed without regard to mass; the mass-scaled
        // impulse on self gives the same speed change.
        other.GetComponent<Rigidbody>().AddForce(direction * additionalForce, ForceMode.VelocityChange);
        if (applyForceToSelf)
        {
            self.AddForce(-direction * additionalForce * self.mass, ForceMode.Impulse);
        }
        numberOfTimesAccelerated = accelerated + 1;

        if (numberOfTimesAccelerated < totalNumberOfAccelerations)
        { //rekursive method call, in order to add a multitude of additional forces(variable)
            StartCoroutine(addAdditionalForceWithDelay(timeBetweenAccelerationSteps, direction, other, numberOfTimesAccelerated));
        }
    }
}
