/*
 * dJump places this object one unit below the object tagged mainCharacter, makes its material
 * opaque, shows it and emits 30 particles. Update then fades alpha by one per second, and a
 * coroutine hides the renderer three seconds later.
 */
using UnityEngine;
using System.Collections;

public class dJumpCubeScript : MonoBehaviour {

	private GameObject mainChar;
	private Renderer myRenderer;
	private Color myColor;
	private ParticleSystem myParticleSystem;
	
	void Start () {
		mainChar = GameObject.FindWithTag("mainCharacter");
		myRenderer = GetComponent<Renderer>();
		myParticleSystem = GetComponent<ParticleSystem>();
	}
	
	void Update () {
		if(myRenderer.material.color.a > 0) {
			myColor = myRenderer.material.color;
			myColor.a -= 1f * Time.deltaTime;
			myRenderer.material.color = myColor;
		}
	}
	
	
	public void dJump() {
		// Stopping the coroutine first restarts the three-second timer when dJump is called again
		// before it ends.
		StopCoroutine("turnOffAfterSeconds");
		StartCoroutine("turnOffAfterSeconds",3);
		
		transform.position = mainChar.transform.position - (Vector3.up * 1f);
		myColor = myRenderer.material.color;
		myRenderer.material.color = new Color(myColor.r,myColor.g,myColor.b,1);
		
		myRenderer.enabled = true;
		myParticleSystem.Emit(30);
	}
	
	IEnumerator turnOffAfterSeconds(float seconds) 
	{
		yield return new WaitForSeconds(seconds);

		myRenderer.enabled = false;
	}
	
}
