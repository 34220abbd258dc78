/*
 * Every 0.01 seconds, casts a ray straight down up to maxDistance and moves the object tagged
 * positionMarker to the hit point. With no hit, the marker stays where it was.
 */
using UnityEngine;



public class showPositionMarker : MonoBehaviour 
{
	private GameObject marker;
	public float maxDistance = 1000f;

	private float timeOver;
	private float updateTime = 0.01f;
	
	void Start () 
	{
		marker = GameObject.FindGameObjectWithTag("positionMarker");
	}
	
	void Update () 
	{

		timeOver += 1f * Time.deltaTime;
		if (timeOver >= updateTime) {
			UpdateStep ();
			timeOver = 0;
		}

	}

	private void UpdateStep() {
		RaycastHit downwardRaycastHit;
		if(Physics.Raycast(transform.position,-Vector3.up,out downwardRaycastHit,maxDistance)) {
			marker.transform.position = downwardRaycastHit.point;
		}
	}
	
	
}
