/*
 * Turns the object opposite to the camera's rotation every frame. It also shows or hides its
 * material, depending on the static sliders.roboGui flag, and applies sliders.opacity as alpha
 * while shown.
 */
using UnityEngine;

public class grid : MonoBehaviour
{
    private GameObject m_cam;
    private float      alpha = 1f;

    void Start()
    {
        // Requires an object named "Main Camera", since Update reads m_cam every frame.
        m_cam = GameObject.Find("Main Camera");
    }

    void Update()
    {
        transform.eulerAngles = new Vector3(-m_cam.transform.eulerAngles.x, -m_cam.transform.eulerAngles.y, -m_cam.transform.eulerAngles.z);
        // Negating x, y and z while keeping w yields the camera's inverse rotation.
        transform.rotation    = new Quaternion(-m_cam.transform.rotation.x, -m_cam.transform.rotation.y, -m_cam.transform.rotation.z, m_cam.transform.rotation.w);


        // The exact float comparisons make each branch act once per toggle. Example: with alpha
        // 0.4, showing sets alpha 0.4, and hiding fires only while alpha is still 0.4.
        if(sliders.roboGui && (GetComponent<Renderer>().material.color.a == 0f))
        {
            GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f*alpha);
        }
        if(!sliders.roboGui && (GetComponent<Renderer>().material.color.a == 1f*alpha))
        {
            GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
        }

        // An opacity change while shown reapplies alpha but keeps the material's RGB.
        if((alpha != sliders.opacity) && sliders.roboGui)
        {
            alpha = sliders.opacity;
            GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, 1f*alpha);
        }
    }
}
