/*
 * Shows or hides a GameObject depending on whether the game manager reports the entry, applying it
 * at Start and, with repeat on, again every interval seconds in the physics step.
 */
using UnityEngine;

public class DeactivateOnListed : MonoBehaviour {
    public GameObject differentTarget;
    public string entry;

    [Header ("Entry == exists => Set to")]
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
        // A present entry applies Value and an absent one applies its inverse; with no
        // differentTarget assigned, this component's own GameObject is switched.
        if(SingletonObject<ManagesGame>.getInstance().getListEntry (entry))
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
