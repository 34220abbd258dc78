/*
 * Turns a Rigidbody to face its velocity, optionally ignoring vertical speed.
 */
using UnityEngine;

public class RotateByVelocity : MonoBehaviour {

    public float turnSpeed;
    public bool ignoreY;

    Vector3 direction;

    Rigidbody myBody;

    Quaternion directionQuat;
    Quaternion slerpDirection;

    void Start()
    {
        this.myBody = this.GetComponent<Rigidbody>();
    }

	void Update () {

        if (this.ignoreY){
            this.direction = new Vector3(myBody.velocity.x, 0, myBody.velocity.z);
        }

        else{
            this.direction = this.myBody.velocity;
        }

        // Below speed 0.1 the rotation is left alone, which keeps LookRotation off near-zero
        // vectors. The slerp factor grows with speed: speed 5, turnSpeed 2 and deltaTime 0.02 give
        // 0.2.
        if (this.direction.magnitude > 0.1)
        {

            Quaternion directionQuat = Quaternion.LookRotation(this.direction);

            Quaternion slerpDirection = Quaternion.Slerp(transform.rotation, directionQuat, direction.magnitude * this.turnSpeed * Time.deltaTime);

            myBody.MoveRotation(slerpDirection);
        }

    }
}
