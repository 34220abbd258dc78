/*
 * Drives a GameObject's active state from the game manager's value for the chosen switch, once at
 * Start and, if repeat is enabled, every interval seconds afterwards.
 */
using UnityEngine;

public class DeactivateOnSwitch : MonoBehaviour {

    public GameObject differentTarget;
    public Switches switchSet;

    [Header ("Switch == true => Set to")]
    public bool Value = false;

    [Header ("Keep Alive")]
    public bool repeat = false;
    float timeOver;
    public float interval = .1f;


	// Use this for initialization
	void Start () 
    {
        run ();
	}

    void run () {
        if(SingletonObject<ManagesGame>.getInstance().getSwitch (switchSet))
        {
            if(differentTarget)
                differentTarget.SetActive(Value);
            else
                this.gameObject.SetActive (Value);
        }
        else
        {
            if(differentTarget)
                differentTarget.SetActive(!Value);
            else
                this.gameObject.SetActive (!Value);
        }
    }

    /// <summary>
    /// Once this component deactivates its own GameObject, FixedUpdate stops being called, so
    /// repeated checks continue only while the object stays active or differentTarget is set.
    /// </summary>
    void FixedUpdate () {
        if (!repeat)
            return;

        timeOver += 1.0F * Time.deltaTime;
        if (timeOver >= interval) {
            UpdateStep ();
            timeOver = 0;
        }
    }

    void UpdateStep () {
        run ();
    }


}
