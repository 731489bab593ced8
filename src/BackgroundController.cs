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
        // layerOffset is the share of the camera's x that the layer follows, and cameraRelativeX
        // the share it doesn't, as in ParallaxController. An effect of 1 locks the layer to the
        // camera.
        float layerOffset = (cam.transform.position.x * parallaxEffect);
        float cameraRelativeX = (cam.transform.position.x * (1 - parallaxEffect));

        transform.position = new Vector3(backgroundStartX + layerOffset, transform.position.y, transform.position.z);

        // When the unfollowed share passes one sprite width, the start moves by a width so the
        // tile wraps.
        if (cameraRelativeX > backgroundStartX + backgroundLength)
        {
            backgroundStartX += backgroundLength;
        }
        else if (cameraRelativeX < backgroundStartX - backgroundLength)
        {
            backgroundStartX -= backgroundLength;
        }


    }
}
