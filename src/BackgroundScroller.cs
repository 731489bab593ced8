/*
 * Moves each listed layer by a fraction of the camera's movement since the last frame, so a layer
 * with a higher parallaxEffect keeps closer pace with the camera.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    [System.Serializable]
    public class ParallaxLayer
    {
        public Transform layer;
        [Range(0f, 1f)] public float parallaxEffect;
    }

    public ParallaxLayer[] layers;
    private Transform cameraTransform;
    private Vector3 previousCameraPosition;

    private void Start()
    {
        cameraTransform = Camera.main.transform;
        previousCameraPosition = cameraTransform.position;
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update, so a camera moved in Update is measured this frame;
        // with effect 0.5, a camera step of 2 moves the layer 1.
        Vector3 deltaMovement = cameraTransform.position - previousCameraPosition;

        foreach (ParallaxLayer layer in layers)
        {
            if (layer.layer != null)
            {
                layer.layer.position += deltaMovement * layer.parallaxEffect;
            }
        }

        previousCameraPosition = cameraTransform.position;
    }
}
