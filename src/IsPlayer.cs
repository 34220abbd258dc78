/*
 * Marks the player object and gathers references to its movement, power-up, death, particle-hair,
 * falling-speed and Rigidbody components at Start.
 */
using UnityEngine;

[RequireComponent(typeof(CanMove))]
[RequireComponent(typeof(CollectsPowerUps))]
[RequireComponent(typeof(CanDie))]
[RequireComponent(typeof(HasParticleHair))]
public class IsPlayer : MonoBehaviour {

	internal CanMove canMove;
	internal CollectsPowerUps collectsPowerUps;
	internal CanDie canDie;
	internal HasParticleHair hasParticleHair;
	internal IncreaseFallingSpeed  increasesFallingSpeed;
	internal Rigidbody rigidbody;

	internal void Start(){

		this.canMove = this.GetComponent<CanMove>();
		this.collectsPowerUps = this.GetComponent<CollectsPowerUps>();
		this.canDie = this.GetComponent<CanDie>();
		this.hasParticleHair = this.GetComponent<HasParticleHair>();
		// These two types are not in the RequireComponent list, so their lookups return null when
		// absent.
		this.increasesFallingSpeed = this.GetComponent<IncreaseFallingSpeed>();
        this.rigidbody = this.GetComponent<Rigidbody>();
	}
}
