/*
 * Spawns one randomly chosen blood prefab at this object's position shifted by yOffset on y, or
 * nothing when the array is null or empty.
 */
using UnityEngine;

public class poollOfBlood : MonoBehaviour
{
    public GameObject[] bloodPrefabs;
    [SerializeField] public float yOffset = -0.3f;

    public void BloodPool(){
        if (bloodPrefabs != null && bloodPrefabs.Length > 0){
            int randomIndex = Random.Range(0, bloodPrefabs.Length);
            Instantiate(bloodPrefabs[randomIndex], transform.position + new Vector3(0, yOffset, 0), Quaternion.identity);
        }
    }
}
