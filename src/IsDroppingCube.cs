/*
 * Drops a separate cube some time after a player enters this trigger, then puts it back later.
 * dropDownOnTimeout starts on player entry and stops on exit. After timeUntilDropDown it releases
 * the cube, but only if the player is grounded and no anti-drop power-up is active.
 * restoreOriginalPosition then snaps the cube back after timeUntilRestored. Both coroutines are
 * started by name so that StopCoroutine with the same string can cancel them.
 */
using UnityEngine;
using System.Collections;

public class IsDroppingCube : MonoBehaviour
{
    private Vector3 originalPosition;
    private Quaternion originalRotation;

    public float initialPush;
    public float timeUntilDropDown;
    public float timeUntilRestored;
    public Rigidbody CubeRigidBody;
    public Transform Cube;

    void Start ()
    {
        CubeRigidBody.isKinematic = true;
        originalPosition = Cube.transform.position;
        originalRotation = Cube.transform.rotation;
    }
	
	void OnTriggerEnter(Collider other)
    {
        // While the cube is falling (non-kinematic), entries and exits are ignored so that the
        // pending restore is left alone.
        if (!CubeRigidBody.isKinematic)
        {
            return;
        }

        IsPlayer player = other.GetComponent<IsPlayer>();

        if (player != null)
        {
            // Stopping before starting makes each re-entry restart the countdown from zero.
            StopCoroutine("dropDownOnTimeout");
            StartCoroutine("dropDownOnTimeout", player);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!CubeRigidBody.isKinematic)
        {
            return;
        }

        if (other.GetComponent<IsPlayer>() != null)
        {
            StopCoroutine("dropDownOnTimeout");
        }
    }

    IEnumerator dropDownOnTimeout(IsPlayer player)
    {
        yield return new WaitForSeconds(timeUntilDropDown);

        // When the drop is blocked, the countdown starts over with a fresh timeUntilDropDown wait.
        // It keeps retrying until the player is grounded and the power-up is off.
        if (SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(PowerUpTypes.ANTI_DROP))
        {
            CubeRigidBody.isKinematic = true;

            //try again after some time
            StartCoroutine("dropDownOnTimeout", player);
        } else if (!SingletonObject<ManagesPlayer>.getInstance().playerGroundCheck.checkGrounded())
        {
            CubeRigidBody.isKinematic = true;
            //try again after some time
            StartCoroutine("dropDownOnTimeout", player);
        }
        else
        {
            CubeRigidBody.isKinematic = false;
            CubeRigidBody.velocity = Vector3.zero;
            CubeRigidBody.AddForce(Vector3.down * initialPush);

            StartCoroutine("restoreOriginalPosition", timeUntilRestored);
        }
    }

    IEnumerator restoreOriginalPosition(float delay)
    {
        yield return new WaitForSeconds(delay);
        // While the menu is open, the restore is put off in 0.5 second steps.
        if (SingletonObject<ManagesGame>.getInstance().menuIsOpen)
        {
            StartCoroutine("restoreOriginalPosition", 0.5f);
        }
        else
        {
            CubeRigidBody.isKinematic = true;
            Cube.transform.position = originalPosition;
            Cube.transform.rotation = originalRotation;
        }
    }
}
