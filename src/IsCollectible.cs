/*
 * When an object carrying IsPlayer enters this trigger, calls die on this object's own CanDie,
 * unless hasDied already reports true.
 */
using UnityEngine;

public class IsCollectible : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	
	}

    void OnTriggerEnter(Collider other)
    {
        IsPlayer player = other.GetComponent<IsPlayer>();

        if (player)
        {
            CanDie death = gameObject.GetComponent<CanDie>();

            if (death)
            {
                if (!death.hasDied())
                {
                    death.die();
                }
            }
        }
    }
}
