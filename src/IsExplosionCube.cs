/*
 * Kills both the player and this cube when a player touches it, unless the anti-explosion power-up
 * is active. While that power-up holds, checkForExplosion turns the warning particles on and
 * returns true. ExplodeIfPowerTimeout then checks again every 0.1 seconds while the player stays
 * inside, so the explosion follows as soon as the power-up ends.
 */
using UnityEngine;
using System.Collections;

public class IsExplosionCube : MonoBehaviour
{
    public ParticleSystem warningParticleSystem;

    CanDie ownDeath;

    public bool warningAlwaysActive = false;

    bool warningIsOff = false;

    // Use this for initialization
    void Start ()
    {
        ownDeath = GetComponent<CanDie>();
    }

    void OnTriggerEnter(Collider other)
    {
        IsPlayer player = other.GetComponent<IsPlayer>();

        if (player != null)
        {

            StopCoroutine("ExplodeIfPowerTimeout");

            if (checkForExplosion(player))
            {
                StartCoroutine("ExplodeIfPowerTimeout", player);
            }

        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<IsPlayer>() != null)
        {
            StopCoroutine("ExplodeIfPowerTimeout");

            if(warningAlwaysActive == false)
            {
                SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(warningParticleSystem, false);
            }
            
        }

        
    }

    void Update()
    {
        // With warningAlwaysActive set, this turns the warning particles back on after an
        // explosion switched them off, once this cube's CanDie no longer reports a death.
        if(warningAlwaysActive == true && !ownDeath.hasDied() && warningIsOff == true)
        {
            SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(warningParticleSystem, true);
            warningIsOff = false;
        }
    }

    public bool checkForExplosion(IsPlayer player)
    {

        if (SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(PowerUpTypes.ANTI_EXPLOSION))
        {
            SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(warningParticleSystem, true);
            return true;
        }

        // The method returns false both after exploding and when the player is already dead, which
        // ends the retry chain.
        if (!player.canDie.hasDied())
        {
            player.canDie.die();
            ownDeath.die();
            SingletonObject<ManagesGame>.getInstance().utilityFunctions.particleEmission(warningParticleSystem, false);
            warningIsOff = true;
            StopCoroutine("ExplodeIfPowerTimeout");
        }

        return false;
    }


    IEnumerator ExplodeIfPowerTimeout(IsPlayer player)
    {
        yield return new WaitForSeconds(0.1f);

        if (checkForExplosion(player))
        {
            StartCoroutine("ExplodeIfPowerTimeout", player);
        }

    }
}
