using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    private float backgroundStartX;
    private float backgroundLength;
    public GameObject cam;

    public float parallaxEffect;
    
    private void Start()
    {
        backgroundStartX = transform.position.x;
        backgroundLength = gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
    }
    void FixedUpdate()
    {
        // Here temp is the followed share and dist the unfollowed share, the reverse of
        // ParallaxController. An effect of 1 locks the layer to the camera.
        float temp = (cam.transform.position.x * parallaxEffect);
        float dist = (cam.transform.position.x * (1 - parallaxEffect));

        transform.position = new Vector3(backgroundStartX + temp, transform.position.y, transform.position.z);

        // When the unfollowed share passes one sprite width, the start moves by a width so the
        // tile wraps.
        if (dist > backgroundStartX + backgroundLength)
        {
            backgroundStartX += backgroundLength;
        }
        else if (dist < backgroundStartX - backgroundLength)
        {
            backgroundStartX -= backgroundLength;
        }


    }
}
