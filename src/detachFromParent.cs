/*
 * Moves this object to the scene root at start, so it no longer follows its former parent.
 */
using UnityEngine;



public class detachFromParent : MonoBehaviour 
{
	void Start () 
	{
		this.transform.parent = null;
	}
}
