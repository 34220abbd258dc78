/*
 * Steers the following camera's horizontal and vertical angles from combined mouse and analog
 * input. Sensitivities are camera-setting adjustments times invert values, read in Start and again
 * at the end of each Update, so setting changes apply from the next frame. Input is snapped to ±1
 * at the largest magnitude seen, turned into degree changes scaled by deltaTime, clamped and
 * optionally wrapped. The result is stored in the target's following settings, the angles
 * FollowingMovementController uses to place its follower.
 */
using UnityEngine;

public class MouseToFollowingMovementAngles : MonoBehaviour {

    public bool turnOffInFirstPerson;

    public bool keepRotating;

    public float verticalAdjustment = 4;
    public float horizontalAdjustment = 1;

    public float maxHorizontalAngle;
    public float minHorizontalAngle;

    public float maxVerticalAngle = 60;
    public float minVerticalAngle = -20;

    public CanMove toAdjust;

    private float minimumX = -0.1f;
    private float maximumX = 0.1f;
    private float minimumY = -0.1f;
    private float maximumY = 0.1f;

    private float intensityFactor = 60;

    void Start()
    {
        // An invert value of -1 flips the direction of that axis.
        this.verticalAdjustment = SingletonObject<ManagesGame>.getInstance().cameraSettings.verticalAdjustment * SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraInvertValueY;
        this.horizontalAdjustment = SingletonObject<ManagesGame>.getInstance().cameraSettings.horizontalAdjustment * SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraInvertValueX;
        
        // With no target assigned, the camera's mover from ManagesCamera is used.
        if(this.toAdjust == null){
            this.toAdjust = SingletonObject<ManagesCamera>.getInstance().cameraMove;
        }
    }


	void Update () {

        

        if(this.toAdjust.controllerSettings.currentController != MovementControllers.FOLLOWING){
            return;
        }
        
        if(this.turnOffInFirstPerson && SingletonObject<ManagesGame>.getInstance().cameraSettings.isFirstPerson){
            return;
        }


        float horizontalAngle = toAdjust.controllerSettings.followingSettings.followHorizontalAngle;

        float verticalAngle = toAdjust.controllerSettings.followingSettings.followVerticalAngle;

        // Mouse and analog readings are summed, so both devices can steer at once.
        float upDownMouse = SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOUSE_Y) + SingletonObject<ManagesInput>.getInstance().getInput(InputCases.ANALOG_Y);

        float leftRightMouse = SingletonObject<ManagesInput>.getInstance().getInput(InputCases.MOUSE_X) + SingletonObject<ManagesInput>.getInstance().getInput(InputCases.ANALOG_X);

        // Extremes start at ±0.1 and only widen. A delta equal to the largest seen so far becomes
        // full strength, and smaller ones keep their raw value.
        if(leftRightMouse > this.maximumX)
            this.maximumX = leftRightMouse;


        if(leftRightMouse < this.minimumX)
            this.minimumX = leftRightMouse;

        if(upDownMouse > this.maximumY)
            this.maximumY = upDownMouse;


        if(upDownMouse < this.minimumY)
            this.minimumY = upDownMouse;



        if(leftRightMouse >= this.maximumX)
            leftRightMouse = 1;

        if(leftRightMouse <= this.minimumX)
            leftRightMouse = -1;

        if(upDownMouse >= this.maximumY)
            upDownMouse = 1;

        if(upDownMouse <= this.minimumY)
            upDownMouse = -1;



        // Positive input lowers the angle unless the invert value is negative. Input 1, adjustment
        // 1 and deltaTime 0.02 subtract 1.2 degrees.
        horizontalAngle -= leftRightMouse * this.horizontalAdjustment * Time.deltaTime * intensityFactor;
        verticalAngle -= upDownMouse * this.verticalAdjustment * Time.deltaTime * intensityFactor;


        // A limit of 0 disables clamping on that side.
        if (this.maxHorizontalAngle != 0 && horizontalAngle > this.maxHorizontalAngle){

            horizontalAngle = this.maxHorizontalAngle;
        }

        if (this.minHorizontalAngle != 0 && horizontalAngle < this.minHorizontalAngle){

            horizontalAngle = this.minHorizontalAngle;
        }

        float actualMaximumVerticalAngle = this.maxVerticalAngle;
        float actualMinimumVerticalAngle = this.minVerticalAngle;

        // While airborne, the vertical range widens to -70..70 in place of the configured limits.
        if(!SingletonObject<ManagesPlayer>.getInstance().playerGroundCheck.checkGrounded()){
            actualMinimumVerticalAngle = - 70;
            actualMaximumVerticalAngle = 70;
        }


        if (verticalAngle > actualMaximumVerticalAngle){

            verticalAngle = actualMaximumVerticalAngle;
        }

        if (verticalAngle < actualMinimumVerticalAngle){

            verticalAngle = actualMinimumVerticalAngle;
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


        this.verticalAdjustment = SingletonObject<ManagesGame>.getInstance().cameraSettings.verticalAdjustment * SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraInvertValueY;
        this.horizontalAdjustment = SingletonObject<ManagesGame>.getInstance().cameraSettings.horizontalAdjustment * SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraInvertValueX;



        toAdjust.controllerSettings.followingSettings.followHorizontalAngle = horizontalAngle;
        toAdjust.controllerSettings.followingSettings.followVerticalAngle = verticalAngle;
    }
}
