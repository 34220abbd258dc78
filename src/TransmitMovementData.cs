/*
 * Feeds an Animator with vertical speed, horizontal speed and a turn value each frame unless a
 * menu is open, and once at Start. Parameter names come from parameters.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class TransmitMovementData : MonoBehaviour {

    public MovementParameterRepresentations parameters;

    public Animator transmitTarget;


    void Start()
    {
        this.transmitData();
    }
        

    void Update () {

        if(!SingletonObject<ManagesGame>.getInstance().menuIsOpen){
           this.transmitData();
        }

    }

    private void transmitData(){

        Vector3 velocity = this.GetComponent<Rigidbody>().velocity;
        // Horizontal speed excludes y. It is sent only while either movement axis has input, so
        // sliding without input reports 0.
        velocity.y = 0;

        //Gravity
        transmitTarget.SetFloat(parameters.verticalSpeed, this.GetComponent<Rigidbody>().velocity.y);


        if (Mathf.Abs(SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_LEFT_RIGHT)) + Mathf.Abs(SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_UP_DOWN))> 0){

            transmitTarget.SetFloat(parameters.horizontalSpeed, velocity.magnitude);
        }

        else{

            transmitTarget.SetFloat(parameters.horizontalSpeed, 0);

        }



        //Rotation
        float moveUpDown = SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_UP_DOWN);

        // Moving backward negates left/right: back input with 0.5 right sends -0.5.
        if (moveUpDown < 0){

            transmitTarget.SetFloat(parameters.angle, -SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_LEFT_RIGHT));

        }

        else{

            transmitTarget.SetFloat(parameters.angle, SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_LEFT_RIGHT));

        }



    }
}
