/*
 * Spawns bees from the shared pool at random points around spawnPoint on a repeating timer, up to
 * 35 per hive. If SpawnBee runs while the hive's GameObject is inactive, it activates the queen
 * bee one time.
 */
using UnityEngine;

public class BeeHive : MonoBehaviour
{
    [SerializeField] private Transform spawnPoint; // Arı doğacağı nokta
    [SerializeField] private float spawnInterval = 3f; // Kaç saniyede bir spawn
    [SerializeField] private float spawnRadius = 1f; // Spawn noktası etrafındaki alan
    [SerializeField] public GameObject queenBee;

    private int beeCount = 0;
    private bool isQueenBeeDeActive = true;

    private void Start()
    {
        // The first spawn happens at once (delay 0), then one every spawnInterval seconds.
        InvokeRepeating(nameof(SpawnBee), 0f, spawnInterval);
    }

    private void SpawnBee()
    {
        if (this.gameObject.activeSelf)
        {
            // beeCount only ever rises, so after its 35th bee this hive spawns no more, even when
            // pooled bees become free again.
            if (beeCount < 35)
            {
                GameObject bee = BeePool.Instance.GetBee();
                if (bee != null)
                {
                    // Scaling a random point in the unit circle by spawnRadius spreads bees over a
                    // disc; with a radius of 1, each bee lands within 1 unit of spawnPoint.
                    Vector2 randomOffset = Random.insideUnitCircle * spawnRadius;
                    Vector3 spawnPosition = spawnPoint.position + new Vector3(randomOffset.x, randomOffset.y, 0);
                    bee.transform.position = spawnPosition;
                    ++beeCount;
                }
            }
        }

        else
        {
            if (isQueenBeeDeActive)
            {
                if (queenBee != null)
                {
                    queenBee.SetActive(true);
                }

                else
                {
                    Debug.Log("QueenBee GameObject'i referans olarak alınmadı!");
                }

                // The flag clears even when queenBee is unassigned, so the warning is logged only
                // once.
                isQueenBeeDeActive = false;
            }
        }
    }
}
