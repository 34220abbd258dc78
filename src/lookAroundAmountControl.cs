/*
 * Drives the Animator float lookAroundAmount with a random walk kept between 0 and 1. At start, it
 * gives the second animator layer full weight if that layer exists.
 */
using UnityEngine;

public class lookAroundAmountControl : MonoBehaviour {

	[SerializeField]
	private Animator animator;

	private float lookAroundAmount;
	
	void Start () {
		animator = GetComponent<Animator>();
		if(animator.layerCount >= 2) {
			animator.SetLayerWeight(1,1f);
		}
	}
	
	void Update () {
		lookAroundAmount += Random.Range(0f,5f) * Time.deltaTime * Random.Range(1f,-1f);
		lookAroundAmount = Mathf.Clamp(lookAroundAmount,0f,1f);
		animator.SetFloat("lookAroundAmount", lookAroundAmount);
	}
}
