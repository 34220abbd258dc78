/*
 * Wanders the object through a CharacterController. Each frame, every axis moves by a random whole
 * number from 0 to 9, divided by movementSpeed, and each axis's sign flips with a one-in-a-hundred
 * chance.
 */
using UnityEngine;

public class Flare_Movement : MonoBehaviour {

	private Vector3 movement;
	private CharacterController characterController;
	public float movementSpeed = 16f;

	private float randomDirectionX = 1;
	private float randomDirectionY = 1;
	private float randomDirectionZ = 1;

	void Start () {
		characterController = GetComponent<CharacterController>();
	}
	
	void Update () {
		if(Random.Range(0,100) == 99) {
			randomDirectionX = randomDirectionX * -1;
		}

		if(Random.Range(0,100) == 99) {
			randomDirectionY = randomDirectionY * -1;
		}

		if(Random.Range(0,100) == 99) {
			randomDirectionZ = randomDirectionZ * -1;
		}

		movement = new Vector3(Random.Range(0,10) * randomDirectionX,Random.Range(0,10) * randomDirectionY,Random.Range(0,10) * randomDirectionZ);
		// A larger movementSpeed makes the object slower; 16 gives at most 9/16 units per second
		// on each axis.
		movement = movement / movementSpeed;
		
		characterController.Move(movement * Time.deltaTime);
	}
}
