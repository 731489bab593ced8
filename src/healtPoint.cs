/*
 * Heals the player by healthValue once, in the first Update after it is active, then destroys
 * itself a second later.
 */
using UnityEngine;

public class healtPoint : MonoBehaviour
{
    private HealthSystem playerHealth;       
    public GameObject playerObject;

    [SerializeField] public float healthValue = 20f;
    private bool onetime = false;

    void Start() {
        if (playerObject != null)
        {
            playerHealth = playerObject.GetComponent<HealthSystem>();
        }
    }

    void Update()
    {
        if (gameObject.activeSelf && !onetime)
        {
            if (playerHealth != null && !onetime)
            {
                // Goes through ChangeHealth, so a blocking player gains half, e.g. 10 of the
                // default 20.
                playerHealth.ChangeHealth(healthValue);
                onetime = true;
            }
            Invoke("DestroyObject", 1f);
        }
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
