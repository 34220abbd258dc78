/*
 * Kills any colliding object that has a CanDie component and has not already died, unless
 * recognizePowerUp is set and the anti-explosion power-up is active.
 */
using UnityEngine;

public class ExplodePlayerOnCollision : MonoBehaviour {

	public bool recognizePowerUp;
	
	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.GetComponent<CanDie>() != null) {
			if(recognizePowerUp) {
				if(SingletonObject<ManagesPowerUps>.getInstance().isPowerUpActive(PowerUpTypes.ANTI_EXPLOSION)) {
					return;
				}
			}

			CanDie player = collision.gameObject.GetComponent<CanDie>();
			if(!player.hasDied()) {
				player.die();
			}
		}
	}

}
