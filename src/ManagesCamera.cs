/*
 * Looks up the camera rig by tag and links both the look-at camera and the moving carrier to the
 * CameraFollow target. It also keeps the main camera's far clip plane matched to the game's camera
 * settings. OnStart and reset both redo the lookups and links, and reset also restores the
 * carrier's follow distance to defaultFollowDistance. OnUpdate applies the far clip value again
 * every frame: cameraDistanceFix when the distance is fixed, farClipLimit otherwise.
 */
using UnityEngine;

/*
 * The current camera is made up of two game objects.
 * The camera itself and the camera carrier. The camera itself looks at a point used to follow the
 * player. The carrier moves along with that same point.
 */
public class ManagesCamera : SingletonObject<ManagesCamera>
{
    public GameObject main;
    public GameObject carrier;
    public LookAtTarget look;
    public CanMove cameraMove;

    public GameObject firstPersonController;
    public GameObject firstPersonPosition;

    public GameObject cameraFollow;
    public Camera mainCamera;

    public MouseToFollowingMovementAngles firstPersonControl;
    public CanMove firstPersonMover;

    public float defaultFollowDistance = 7.5f;
    public float defaultFollowSafety = 0.8f;

    protected override void OnStart()
    {
        base.OnStart();
        //gather the camera and carrier 
        main = GameObject.FindGameObjectWithTag("MainCamera");
        // Objects tagged firstPersonController, CameraCarrier and MainCamera must exist when this
        // runs, because their components are read without a check; only cameraFollow may be
        // absent.
        carrier = GameObject.FindGameObjectWithTag("CameraCarrier");
        firstPersonController = GameObject.FindGameObjectWithTag("firstPersonController");
        cameraFollow = GameObject.FindGameObjectWithTag("CameraFollow");
        firstPersonPosition = GameObject.FindGameObjectWithTag("firstPersonPosition");

        firstPersonMover = firstPersonController.GetComponent<CanMove>();
        firstPersonControl = firstPersonController.GetComponent<MouseToFollowingMovementAngles>();

        cameraMove = carrier.GetComponent<CanMove>();
        look = main.GetComponent<LookAtTarget>();


        if(cameraFollow != null && look != null)
            look.target = cameraFollow.transform;

        if(cameraFollow != null && cameraMove != null)
            cameraMove.controllerSettings.followingSettings.toFollow = cameraFollow.transform;

        mainCamera = main.GetComponent<Camera>();
        //clamp main camera if needed
        if(!SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraDistanceFixed && mainCamera.farClipPlane > SingletonObject<ManagesGame>.getInstance().cameraSettings.farClipLimit) {
            mainCamera.farClipPlane = SingletonObject<ManagesGame>.getInstance().cameraSettings.farClipLimit;
        } else if(SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraDistanceFixed) {
            mainCamera.farClipPlane = SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraDistanceFix;
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Each frame this sets farClipLimit whatever the current value, so from the first update
        // on, the plane matches the limit exactly rather than only being capped by it.
        if(!SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraDistanceFixed && mainCamera != null) {
            mainCamera.farClipPlane = SingletonObject<ManagesGame>.getInstance().cameraSettings.farClipLimit;
        } else if (SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraDistanceFixed && mainCamera != null) {
            mainCamera.farClipPlane = SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraDistanceFix;
        }
    }

    //called when you are dying. Information needed is no longer vaild...
    public void reset()
    {
        // Every reference is looked up again rather than reused, so rig objects replaced since
        // OnStart are picked up.
        main = GameObject.FindGameObjectWithTag("MainCamera");
        carrier = GameObject.FindGameObjectWithTag("CameraCarrier");
        firstPersonController = GameObject.FindGameObjectWithTag("firstPersonController");
        cameraFollow = GameObject.FindGameObjectWithTag("CameraFollow");
        firstPersonPosition = GameObject.FindGameObjectWithTag("firstPersonPosition");

        firstPersonMover = firstPersonController.GetComponent<CanMove>();
        firstPersonControl = firstPersonController.GetComponent<MouseToFollowingMovementAngles>();

        cameraMove = carrier.GetComponent<CanMove>();
        look = main.GetComponent<LookAtTarget>();

        if(cameraFollow != null && look != null)
            look.target = cameraFollow.transform;

        mainCamera = main.GetComponent<Camera>();

        if(cameraFollow != null && cameraMove != null)
            cameraMove.controllerSettings.followingSettings.toFollow = cameraFollow.transform;

        // This line has no check on cameraMove, so the carrier must carry a CanMove; the far clip
        // plane is left to the next OnUpdate.
        cameraMove.controllerSettings.followingSettings.followDistance = defaultFollowDistance;
    }
}
