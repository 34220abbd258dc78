/*
 * After delay seconds, writes isFixed and distance into the game's camera settings, which
 * ManagesCamera reads for the far clip plane. With repeat set, it writes them again every delay
 * seconds; otherwise it writes them once.
 */
using UnityEngine;

public class ViewDistanceIsFixed : MonoBehaviour
{
    public int distance;
    public bool isFixed;
    public float delay;
    bool finished = false;
    float originalDelay;
    public bool repeat = false;

	// Use this for initialization
	void Start ()
    {
        originalDelay = delay;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(finished == false) {
            // A delay of zero or less applies on the first frame; with repeat and a zero delay,
            // the settings are written every frame.
            if(delay > 0f) {
                delay -= Time.deltaTime;
                return;
            }

            run();
        }
	}

    void run()
    {
        SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraDistanceFixed = isFixed;
        SingletonObject<ManagesGame>.getInstance().cameraSettings.cameraDistanceFix = distance;
        
        if(repeat) {
            delay = originalDelay;
        } else {
            finished = true;
        }
    }

}
