/*
This trigger is used to trigger a camera zoom event.
*/
using UnityEngine;
using System.Collections;

/// <summary>
/// Eases the camera follow distance to newZoom, locking first person during the ease; leave() can
/// ease back.
/// </summary>
public class Trigger_ZoomTrigger : MonoBehaviour {
	
	/// <summary>
	/// The zoom to set the camera to
	/// </summary>
	public float newZoom = 20.0f;
	
	/// <summary>
	/// The original zoom level
	/// </summary>
	private float originalZoom;

	/// <summary>
	/// The speed to ease in to the new zoom value
	/// </summary>
	public float easeInSpeed = 2.0f;

	/// <summary>
	/// The step length to ease in to the new zoom value
	/// </summary>
	public float easeInStepLength = 0.01f;
	
	/// <summary>
	/// Indicator if the original zoom should be restored
	/// </summary>
	public bool restoreOriginalZoom;
	
	/// <summary>
	/// The speed to ease out of the new zoom value
	/// </summary>
	public float easeOutSpeed = 20.0f;

	/// <summary>
	/// The step length to ease out of the new zoom value
	/// </summary>
	public float easeOutStepLength = 0.1f;
	
	/// <summary>
	/// Use the default camera angle as original angle
	/// </summary>
	public bool useDefaultZoom;

	/// <summary>
	/// Method that activates the trigger behaviour.
	/// </summary>
	public void run() {
		// The original zoom is sampled on each run, so running again mid-zoom stores the partial
		// value.
		if (! this.useDefaultZoom)
		{
			CanMove cameraMoveScript = SingletonObject<ManagesCamera>.getInstance().cameraMove;
			this.originalZoom = cameraMoveScript.controllerSettings.followingSettings.followDistance;
		}
		else
		{
			this.originalZoom = SingletonObject<ManagesCamera>.getInstance().defaultFollowDistance;
		}
        SingletonObject<ManagesGame>.getInstance().cameraSettings.lockFirstPerson(true);
		// Stopping by name halts only running copies, so enter and leave cannot drive the zoom in
		// opposite directions.
		StopCoroutine("adjustZoom");
       	StartCoroutine("adjustZoom", new float[3]{
           this.newZoom, this.easeInStepLength, this.easeInSpeed
       });
	}
	
	/// <summary>
	/// Method that resets the zoom level
	/// </summary>
	public void leave() {
		if (this.restoreOriginalZoom)
		{
			SingletonObject<ManagesGame>.getInstance().cameraSettings.lockFirstPerson(true);
			StopCoroutine("adjustZoom");
	       	StartCoroutine("adjustZoom", new float[3]{
	           this.originalZoom, this.easeOutStepLength, this.easeOutSpeed
	       });
		}
	}
	
	/// <summary>
	/// Change the camera follow distance.
	/// </summary>
	/// <returns>The zoom.</returns>
	/// <param name="zoomStepSpeed">Zoom step speed.</param>
	private IEnumerator adjustZoom(float[] zoomStepSpeed) {
		// Arguments come as an array because a coroutine started by name takes one parameter:
		// target, step wait, speed.
		float zoom = zoomStepSpeed[0];
		float easeStepLength = zoomStepSpeed[1];
		float easeSpeed = zoomStepSpeed[2];
		yield return new WaitForSeconds(easeStepLength);
		CanMove cameraMoveScript = SingletonObject<ManagesCamera>.getInstance().cameraMove;
        // Stops once within one frame's step, for example 2 × 0.016 = 0.032. Abs(zoom) means a
        // negative target never settles.
        if (Mathf.Abs(cameraMoveScript.controllerSettings.followingSettings.followDistance
                        - Mathf.Abs(zoom)) > easeSpeed * Time.deltaTime)
        {
            if (cameraMoveScript.controllerSettings.followingSettings.followDistance
                < zoom)
            {
                // While a menu is open the distance holds but the loop keeps polling.
                if (! SingletonObject<ManagesGame>.getInstance().menuIsOpen)
                {
                    cameraMoveScript.controllerSettings.followingSettings.followDistance
                        += easeSpeed * Time.deltaTime;
                }
                StartCoroutine("adjustZoom", new float[3]{zoom, easeStepLength, easeSpeed});
            }
            else if (cameraMoveScript.controllerSettings.followingSettings.followDistance
                       > zoom)
            {
                if (! SingletonObject<ManagesGame>.getInstance().menuIsOpen)
                {
                    cameraMoveScript.controllerSettings.followingSettings.followDistance
                        -= easeSpeed * Time.deltaTime;
                }
                StartCoroutine("adjustZoom", new float[3]{zoom, easeStepLength, easeSpeed});
            }
        }
        else
        {
            // First person is unlocked only when the target is reached; if the loop is stopped
            // early the lock stays on.
            SingletonObject<ManagesGame>.getInstance().cameraSettings.lockFirstPerson(false);
        }
	}
}
