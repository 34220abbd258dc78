/*
This trigger is used to trigger a camera zoom event.
*/
using UnityEngine;
using System.Collections;

/// <summary>
/// Player-only zoom volume, easing the follow distance in on enter and back on exit.
/// </summary>
public class ZoomTrigger : MonoBehaviour {
	/// <summary>
	/// The camera whos zoom is to be triggered.
	/// </summary>
	public CanMove cameraMoveScript;
	
	/// <summary>
	/// The zoom to set the camera to
	/// </summary>
	public float newZoom;
	
	/// <summary>
	/// The original zoom level
	/// </summary>
	private float originalZoom;
	
	/// <summary>
	/// The speed to ease in to the new zoom value
	/// </summary>
	public float easeInSpeed;
	
	/// <summary>
	/// The step length to ease in to the new zoom value
	/// </summary>
	public float easeInStepLength;
	
	/// <summary>
	/// The speed to ease out of the new zoom value
	/// </summary>
	public float easeOutSpeed;
	
	/// <summary>
	/// The step length to ease out of the new zoom value
	/// </summary>
	public float easeOutStepLength;
	
	/// <summary>
	/// Set the original zoom level.
	/// </summary>
	private void Start() {
		// Captured once at Start, so exit always returns to that distance.
		this.originalZoom = cameraMoveScript.controllerSettings.followingSettings.followDistance;
	}
	
	/// <summary>
	/// Change the posisiton of the camera.
	/// </summary>
	/// <param name="other">Other.</param>
	private void OnTriggerEnter(Collider other) {
		// Only colliders carrying IsPlayer trigger the zoom.
		IsPlayer playerScript = other.GetComponent<IsPlayer>();
		
		if (playerScript != null)
		{
			StopCoroutine("adjustZoom");
           	StartCoroutine("adjustZoom", new float[3]{this.newZoom, this.easeInStepLength, this.easeInSpeed});
		}
	}
	
	/// <summary>
	/// Reset the camera position to the original value.
	/// </summary>
	/// <param name="other">Other.</param>
	private void OnTriggerExit(Collider other) {
		IsPlayer playerScript = other.GetComponent<IsPlayer>();
		
		if (playerScript != null)
		{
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
		float zoom = zoomStepSpeed[0];
		float easeStepLength = zoomStepSpeed[1];
		float easeSpeed = zoomStepSpeed[2];
		yield return new WaitForSeconds(easeStepLength);
        // Same stop rule as Trigger_ZoomTrigger: within one frame's step of the target. It ignores
        // open menus and never locks first person.
        if (Mathf.Abs(this.cameraMoveScript.controllerSettings.followingSettings.followDistance
                        - Mathf.Abs(zoom)) > easeSpeed * Time.deltaTime)
        {
            if (this.cameraMoveScript.controllerSettings.followingSettings.followDistance
                < zoom)
            {
                this.cameraMoveScript.controllerSettings.followingSettings.followDistance
                    += easeSpeed * Time.deltaTime;
                StartCoroutine("adjustZoom", new float[3]{zoom, easeStepLength, easeSpeed});
            }
            else if (this.cameraMoveScript.controllerSettings.followingSettings.followDistance
                       > zoom)
            {
                this.cameraMoveScript.controllerSettings.followingSettings.followDistance
                    -= easeSpeed * Time.deltaTime;
                StartCoroutine("adjustZoom", new float[3]{zoom, easeStepLength, easeSpeed});
            }
        }
	}
}
