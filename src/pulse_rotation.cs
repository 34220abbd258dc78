/*
 * Each frame this spins the object about its local forward axis by ten times the difference
 * between its own and its grandparent's quaternion y components, and prints diagnostic values.
 */
using UnityEngine;

public class pulse_rotation : MonoBehaviour
{

    private float rot;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        rot = transform.rotation.y - transform.parent.parent.rotation.y;

        print(rot + " " + transform.parent.rotation.x + " " + transform.rotation.x);

        transform.Rotate(Vector3.forward, rot * 10);
    }
}
