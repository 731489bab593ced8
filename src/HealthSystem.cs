/*
 * Holds the player's health, halves every change while the hero is blocking, mirrors changes to a
 * HealthBar, raises OnHealthChanged and calls the hero's Death once at zero. Start must run before
 * any ChangeHealth call, since that method reads the HeroKnight fetched there.
 */
using UnityEngine;

public class HealthSystem : MonoBehaviour
{
    public delegate void HealthChangedHandler(object source, float oldHealth, float newHealth);

    public event HealthChangedHandler OnHealthChanged;

    [SerializeField] private float currentHealth;
    [SerializeField] private float maxHealth = 100f;

    private HeroKnight hero;
    private bool isDead = false;

    public HealthBar healthBar;

    public float CurrentHealth => currentHealth;
    public float MaxHealth => maxHealth;

    [SerializeField] private float testHealAmount = 10f;
    [SerializeField] private float testDamageAmount = -10f;

    private void Start()
    {
        currentHealth = maxHealth;
        healthBar.SetMaxHealth(MaxHealth);
        hero = GetComponent<HeroKnight>();
    }

    public void ChangeHealth(float amount)
    {
        string stackTrace = new System.Diagnostics.StackTrace().ToString();
        Debug.Log($"Damage taken: {amount} from: {stackTrace}");

        float previousHealth = currentHealth;
        if (hero.m_blocking)
        {
            // Halving applies to either sign of amount: -10 while blocking removes 5, and a +20
            // heal adds 10.
            currentHealth += amount / 2;
        }
        else
        {
            currentHealth += amount;
        }
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        if (previousHealth != currentHealth)
        {
            OnHealthChanged?.Invoke(this, previousHealth, currentHealth);
            healthBar.SetHealth(CurrentHealth);
        }

        // Checked outside the change test, but isDead limits Death to a single call.
        if (currentHealth <= 0 && !isDead)
        {
            isDead = true;
            hero.Death();
        }
    }

    private void Update()
    {
        // O heals and P damages by the serialized test amounts, through the same blocking and
        // clamping path.
        if (Input.GetKeyDown(KeyCode.O))
        {
            ChangeHealth(testHealAmount);
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            ChangeHealth(testDamageAmount);
        }
    }
}
