/*
 * Damages the player repeatedly while the player's collider stays inside this trigger. Entering
 * starts a coroutine that subtracts attackDamage, waits damageInterval seconds and repeats;
 * exiting stops it. Only the collider on playerObject counts.
 */
using UnityEngine;

public class spike : MonoBehaviour
{
    private HealthSystem playerHealth; 
    public GameObject playerObject;
   
    public bool playerInTrigger = false;
    private Coroutine damageCoroutine;
    private bool atacking = false;
    public float attackDamage = 2f;
    public float damageInterval = 2f;

    void Start()
    {
        if (playerObject != null)
        {
            playerHealth = playerObject.GetComponent<HealthSystem>();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {

            // A player at exactly zero health takes no further spike damage.
            if (playerHealth.CurrentHealth == 0) return;
            // atacking is true while a damage tick is waiting out its interval, so an entry during
            // that wait starts no second coroutine.
            if (atacking) return;
        if (other == playerObject.GetComponent<Collider2D>())
        {
            playerInTrigger = true;
            // The coroutine receives the cached HealthSystem; with damageInterval 2 and
            // attackDamage 2, the player loses 2 health on entry and 2 more every 2 seconds.
            damageCoroutine = StartCoroutine(DamageOverTime(playerHealth));
        }
    }


    void OnTriggerExit2D(Collider2D other)
    {
            if (other != playerObject.GetComponent<Collider2D>()) return;
            playerInTrigger = false;

            if (damageCoroutine != null)
            {
                StopCoroutine(damageCoroutine);
            }
             // Reset here because stopping the coroutine mid-wait skips its own reset.
             atacking = false;


    }

    private System.Collections.IEnumerator DamageOverTime(HealthSystem playerHealth)
    {
        // The loop also ends on its own once playerInTrigger is cleared, checked after each wait.
        while (playerInTrigger && playerHealth != null)
        {
            atacking = true;
            playerHealth.ChangeHealth(-attackDamage);
            yield return new WaitForSeconds(damageInterval);
            atacking = false;
        }


    }
}
