/*
 * Holds an entity's on/off flag and its list of behaviour settings; it has no logic of its own.
 */
using UnityEngine;

public class AI_Entity : MonoBehaviour {
	public bool off;
	public AI_Settings[] behaviors;
}
