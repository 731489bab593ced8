/*
 * When this object is disabled, shows the ring object and stops its coroutines.
 */
using UnityEngine;

public class KingBoar : MonoBehaviour
{
    public GameObject ring;
    
    private void OnDisable()
    {
        if (ring != null)
        {
            ring.SetActive(true);
        }
        StopAllCoroutines();
    }
}
