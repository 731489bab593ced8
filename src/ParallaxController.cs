using UnityEngine;

public class ParallaxController : MonoBehaviour
{
    private float length;
    private float startpos;
    public GameObject cam;
    public float parallaxEffect;

    private void Start()
    {
        startpos = transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    private void Update()
    {
        // cameraRelativeX is the camera's position measured against this layer. Once it passes
        // one sprite width beyond startpos, the layer jumps a full width so the tiling never runs
        // out.
        float cameraRelativeX = (cam.transform.position.x * (1 - parallaxEffect));
        // A parallaxEffect of 1 keeps the layer locked to the camera, and 0 leaves it fixed in the
        // world. For example, 0.5 with the camera at x 10 puts the layer at startpos + 5.
        float layerOffset = (cam.transform.position.x * parallaxEffect);

        transform.position = new Vector3(startpos + layerOffset, transform.position.y, transform.position.z);

        if (cameraRelativeX > startpos + length)
        {
            startpos += length;
        }
        else if (cameraRelativeX < startpos - length)
        {
            startpos -= length;
        }
    }

}
