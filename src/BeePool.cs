/*
 * Keeps one shared set of bee instances. Awake sets the static Instance, Start fills the list with
 * poolSize inactive copies, and GetBee activates and returns the first inactive bee, adding a new
 * instance when every bee is in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeePool : MonoBehaviour
{
    public static BeePool Instance;
    [SerializeField] private GameObject beePrefab;
    [SerializeField] private int poolSize = 10;

    private List<GameObject> beePool;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second pool destroys its own GameObject and leaves Instance pointing to the first.
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        beePool = new List<GameObject>();
        for (int i = 0; i < poolSize; i++)
        {
            GameObject bee = Instantiate(beePrefab);
            bee.SetActive(false);
            beePool.Add(bee);
        }
    }

    public GameObject GetBee()
    {
        foreach (GameObject bee in beePool)
        {
            if (!bee.activeInHierarchy)
            {
                bee.SetActive(true);
                return bee;
            }
        }

        // Havuzda boş bir Bee nesnesi bulunamadı, yeni bir tane oluştur ve döndür
        GameObject newBee = Instantiate(beePrefab);
        // Bees added here stay in the list for later reuse, so the pool only grows.
        beePool.Add(newBee);
        return newBee;
    }
}
