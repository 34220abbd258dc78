/*
 * Each frame, sets this object's Rigidbody to kinematic equal to isKinematicOnPowerUp while the
 * anti-drop power-up is active, and to the opposite otherwise, so one flag decides both states.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class IsDroppingPlate : MonoBehaviour
{
    public bool isKinematicOnPowerUp;
    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(PowerUpTypes.ANTI_DROP))
        {
            GetComponent<Rigidbody>().isKinematic = isKinematicOnPowerUp;
        }
        else
        {
            GetComponent<Rigidbody>().isKinematic = !isKinematicOnPowerUp;
        }
    }
}
