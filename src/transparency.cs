/*
 * Keeps the material's alpha at 0.65 times sliders.opacity. It sets this in Awake and reapplies it
 * whenever the opacity changes, without touching RGB.
 */
using UnityEngine;

public class transparency : MonoBehaviour
{
    private float alpha = 1f;
    // Use this for initialization
    void Awake()
    {
        // Example: opacity 1 gives alpha 0.65, and opacity 0.5 gives 0.325.
        alpha  = sliders.opacity;
        GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, 0.65f * alpha);
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Comparing with the stored value avoids rewriting the material every frame.
        if (alpha != sliders.opacity)
        {
            alpha = sliders.opacity;
            GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, 0.65f * alpha);
        }
    }
}
