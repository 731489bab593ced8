/*
 * Scrolls a renderer's texture sideways by adding scrollSpeed units per second to the material's
 * main texture offset, starting from the offset the material already had.
 */
using UnityEngine;

public class BackgroundMover : MonoBehaviour
{
    [SerializeField] private float scrollSpeed = 0.5f;
    private Material material;
    private Vector2 offset;

    private void Start()
    {
        material = GetComponent<Renderer>().material;
        offset = material.mainTextureOffset;
    }

    private void Update()
    {
        offset.x += Time.deltaTime * scrollSpeed;
        material.mainTextureOffset = offset;
    }
}
