/*
 * Turns stick or keyboard input into the next target position and hands it to the base class Move.
 * While input is held, the step width grows toward its maximum. When input is idle, the step width
 * drops back to a fraction of its initial value. Axis readings are snapped to full deflection once
 * they reach the largest value seen so far. They are then scaled by the game's sensitivity and
 * applied along the configured forward and right directions.
 */
using UnityEngine;

public class ControlledMovementController :  BaseMovementController{

    private Quaternion cameraMaxRotation;
    /// <summary>
    /// Running extremes of observed axis input, starting at ±0.1. They only ever widen, and any
    /// reading at or beyond them is treated as full deflection.
    /// </summary>
    private float minimumX = -0.1f;
    private float maximumX = 0.1f;
    private float minimumY = -0.1f;
    private float maximumY = 0.1f;

    public override void doMovement(MovementControllerSettings controllerSettings){

        Vector3 targetPosition = this.computeTargetPosition(controllerSettings);
        Move(controllerSettings, targetPosition);

    }

    private Vector3 computeTargetPosition(MovementControllerSettings controllerSettings){

        // Growth runs before the idle check, so on idle frames this increase is overwritten by the
        // reset below.
        if(controllerSettings.controlledSettings.increaseStepWidth){

            // The width can overshoot the max by one increment, and this clamp pulls it back on
            // the next call.
            if(controllerSettings.controlledSettings.stepWidth > controllerSettings.controlledSettings.stepWidthMax)
                controllerSettings.controlledSettings.stepWidth = controllerSettings.controlledSettings.stepWidthMax;

            if(controllerSettings.controlledSettings.stepWidth < controllerSettings.controlledSettings.stepWidthMax){


                // Keyboard input grows half as fast. With an increment of 2 and deltaTime 0.02,
                // the width gains 0.02 per call instead of 0.04.
                if(SingletonObject<ManagesInput>.getInstance().useKeyboardInput()){
                    controllerSettings.controlledSettings.stepWidth += controllerSettings.controlledSettings.stepWidthIncrementionStep * Time.deltaTime / 2;
                }

                else{
                    controllerSettings.controlledSettings.stepWidth += controllerSettings.controlledSettings.stepWidthIncrementionStep * Time.deltaTime;
                }
            }
        }

        float upDownThumb = SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_UP_DOWN);
        float leftRightThumb = SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_LEFT_RIGHT);


        // no thumb up or down, return current position
        if(Mathf.Abs(upDownThumb) <= 0.1f && Mathf.Abs(leftRightThumb) <= 0.1f){

            // Idle input restarts the ramp: keyboard from half the initial width, other input from
            // initial / 1.5. The next press therefore starts slow again.
            if(SingletonObject<ManagesInput>.getInstance().useKeyboardInput()){
                controllerSettings.controlledSettings.stepWidth = controllerSettings.controlledSettings.initialStepWidth / 2;
            }

           
            else{
                controllerSettings.controlledSettings.stepWidth = controllerSettings.controlledSettings.initialStepWidth / 1.5f;
            }

            return controllerSettings.currentPosition;

        }


        // Widening these extremes means the strongest reading so far always maps to ±1 below. For
        // example, after a reading of 0.8, any later 0.8 becomes 1.
        if(leftRightThumb > this.maximumX)
            this.maximumX = leftRightThumb;


        if(leftRightThumb < this.minimumX)
            this.minimumX = leftRightThumb;

        if(upDownThumb > this.maximumY)
            this.maximumY = upDownThumb;


        if(upDownThumb < this.minimumY)
            this.minimumY = upDownThumb;



        if(leftRightThumb >= this.maximumX)
            leftRightThumb = 1;

        if(leftRightThumb <= this.minimumX)
            leftRightThumb = -1;

        if(upDownThumb >= this.maximumY)
            upDownThumb = 1;

        if(upDownThumb <= this.minimumY)
            upDownThumb = -1;


        Vector3 currentPosition = controllerSettings.currentPosition;
       
        float stepWidth = controllerSettings.controlledSettings.stepWidth;

        Vector3 v_Dir = controllerSettings.controlledSettings.forwardDirection.normalized;
        Vector3 h_Dir = controllerSettings.controlledSettings.rightDirection.normalized;

        // Partial tilt moves at half speed, and beyond 0.9 on an axis that axis moves at full
        // speed. A diagonal beyond 0.6 on both axes gives full speed on both.
        float v_Thumb = 0.5f;

        if(Mathf.Abs(upDownThumb) > 0.9f)
            v_Thumb = 1;

        float h_Thumb = 0.5f;

        if(Mathf.Abs(leftRightThumb) > 0.9f)
            h_Thumb = 1;


        if(Mathf.Abs(upDownThumb) > 0.6f && Mathf.Abs(leftRightThumb) > 0.6f){

            v_Thumb = 1;
            h_Thumb = 1;

        }



        // The final factor is speed tier × snapped axis value × sensitivity. Full forward with
        // sensitivity 2 gives 2 along forward.
        v_Thumb = v_Thumb * upDownThumb * SingletonObject<ManagesGame>.getInstance().controlSettings.sensitivity;
        h_Thumb = h_Thumb * leftRightThumb * SingletonObject<ManagesGame>.getInstance().controlSettings.sensitivity;


        Vector3 direction = Vector3.zero;

        direction += v_Dir * v_Thumb;
        direction += h_Dir * h_Thumb;


        // Walking removes the vertical part, so sloped forward or right directions do not lift the
        // mover.
        if(controllerSettings.currentMovementMode == MovementModes.WALKING){
            direction.y = 0;
        }


        // The direction is not normalized. If forward and right are perpendicular, a full diagonal
        // is about 1.41 times longer than a straight move. Forward 1 with stepWidth 0.5 targets
        // 0.5 units ahead.
        Vector3 nextPosition = currentPosition + direction * stepWidth;

        return nextPosition;
    }

}
