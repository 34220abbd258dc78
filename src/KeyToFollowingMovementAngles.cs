/*
 * Turns the following camera's horizontal angle from the movement left/right input. Update returns
 * early when a menu is open, when the player cannot move, or when the feature is off. It also
 * returns when the target is not on the following controller, or when in first person with
 * turnOffInFirstPerson set. A multiplier ramps toward incrementalMaxValue while left/right is held
 * and resets when it is near zero, so turning accelerates. The vertical angle is computed and
 * clamped, but only the horizontal angle is written back.
 */
using UnityEngine;

public class KeyToFollowingMovementAngles : MonoBehaviour {


    public bool turnOffInFirstPerson;

    public bool keepRotating;

    /// <summary>
    /// Start and every active Update overwrite both adjustments from camera settings, so these
    /// inspector values are not used for turning.
    /// </summary>
    public float verticalAdjustment = 4;
    public float horizontalAdjustment = 1;

    /// <summary>
    /// A limit of 0 disables clamping on that side.
    /// </summary>
    public float maxHorizontalAngle;
    public float minHorizontalAngle;

    public float maxVerticalAngle = 60;
    public float minVerticalAngle = -20;

    public CanMove toAdjust;

    /// <summary>
    /// Running input extremes starting at ±0.1. They only widen, and readings at or beyond them
    /// snap to ±1.
    /// </summary>
    private float minimumX = -0.1f;
    private float maximumX = 0.1f;
    private float minimumY = -0.1f;
    private float maximumY = 0.1f;

    /// <summary>
    /// Converts a per-frame rate into degrees per second: input 1 with adjustment 1 turns 60
    /// degrees per second.
    /// </summary>
    private float intensityFactor = 60;

    public float incrementalStartValue = 0.1f;
    public float incrementalCurrent = 0.1f;
    public float incrementalMaxValue = 1f;
    public float incrementalStep = 0.1f;

    void Start()
    {
        this.horizontalAdjustment = SingletonObject<ManagesGame>.getInstance().cameraSettings.additionalMovementRotationSpeed;
        this.verticalAdjustment = SingletonObject<ManagesGame>.getInstance().cameraSettings.additionalMovementRotationSpeed;

        this.incrementalCurrent = this.incrementalStartValue;


        // With no target assigned, the camera's mover from ManagesCamera is used.
        if(this.toAdjust == null){
            this.toAdjust = SingletonObject<ManagesCamera>.getInstance().cameraMove;
        }
    }


	void Update () {

        if(SingletonObject<ManagesGame>.getInstance().menuIsOpen){
            return;
        }
        
        if(!SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove){
            return;
        }

        if(!SingletonObject<ManagesGame>.getInstance().cameraSettings.additionalMovementRotation){
            return;
        }

           
        if(this.toAdjust.controllerSettings.currentController != MovementControllers.FOLLOWING){
            return;
        }
        
        if(this.turnOffInFirstPerson && SingletonObject<ManagesGame>.getInstance().cameraSettings.isFirstPerson){
            return;
        }

        // Caps the ramp. Because the step is added after the cap check, the value can exceed the
        // max by one step until the next frame.
        if (this.incrementalCurrent > this.incrementalMaxValue)
        {
            this.incrementalCurrent = this.incrementalMaxValue;
        }


        if (this.incrementalCurrent < this.incrementalMaxValue)
        {

            // The step is per frame, not per second. With start 0.1, max 1 and step 0.1, the ramp
            // tops out after 9 frames, or 18 frames with keyboard input.
            if (SingletonObject<ManagesInput>.getInstance().useKeyboardInput())
            {
                this.incrementalCurrent += this.incrementalStep / 2;
            }
            
            else
            {
                this.incrementalCurrent += this.incrementalStep;
            }
        }

        this.horizontalAdjustment = SingletonObject<ManagesGame>.getInstance().cameraSettings.additionalMovementRotationSpeed * this.incrementalCurrent;
        this.verticalAdjustment = SingletonObject<ManagesGame>.getInstance().cameraSettings.additionalMovementRotationSpeed  * this.incrementalCurrent;

        float horizontalAngle = toAdjust.controllerSettings.followingSettings.followHorizontalAngle;

        float leftRightThumb = SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_LEFT_RIGHT);

        float verticalAngle = toAdjust.controllerSettings.followingSettings.followVerticalAngle;

        float upDownThumb = SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOVE_UP_DOWN);



        

        // This reset comes after this frame's adjustments were computed, so it only affects the
        // next frame.
        if (Mathf.Abs(leftRightThumb) <= 0.2f){

            this.incrementalCurrent = this.incrementalStartValue;

        }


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



        // Subtracting a negated adjustment means positive left/right raises the angle. Input 1,
        // adjustment 2 and deltaTime 0.02 add 2.4 degrees.
        horizontalAngle -= leftRightThumb * -this.horizontalAdjustment * Time.deltaTime * intensityFactor;

        // The vertical change applies only while airborne and is not scaled by deltaTime.
        if(!SingletonObject<ManagesPlayer>.getInstance().playerGroundCheck.checkGrounded())
            verticalAngle -= upDownThumb * -this.verticalAdjustment;




        if (this.maxHorizontalAngle != 0 && horizontalAngle > this.maxHorizontalAngle){

            horizontalAngle = this.maxHorizontalAngle;
        }

        if (this.minHorizontalAngle != 0 && horizontalAngle < this.minHorizontalAngle){

            horizontalAngle = this.minHorizontalAngle;
        }




        if (verticalAngle > this.maxVerticalAngle){

            verticalAngle = this.maxVerticalAngle;
        }

        if (verticalAngle < this.minVerticalAngle){

            verticalAngle = this.minVerticalAngle;
        }


        // Wraps by one turn, so 365 becomes 5 and -3 becomes 357. Exactly 360 is kept.
        if (this.keepRotating){

            if (horizontalAngle > 360){

                horizontalAngle -= 360;
            }


            if (horizontalAngle < 0){

                horizontalAngle += 360;
            }

        }



        toAdjust.controllerSettings.followingSettings.followHorizontalAngle = horizontalAngle;
    }
}
