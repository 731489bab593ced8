/*
 * Tracks an enemy's health within 0..maxHealth and reacts whenever ChangeHealth actually moves it
 * with a hit sound, a blood effect placed between enemy and hero, and the OnHealthChanged event.
 * On first reaching zero it plays the death sound, asks the poollOfBlood component for a pool and,
 * unless DeadAnimation is set, deactivates the object. OnEnable restores full health and clears
 * the dead flag.
 */
using System;
using UnityEngine;

public class EnemyHealthSystem : MonoBehaviour
{
    public delegate void HealthChangedHandler(object source, float oldHealth, float newHealth);

    public event HealthChangedHandler OnHealthChanged;

    [SerializeField] private float currentHealth;
    [SerializeField] private float maxHealth = 100f;

    [SerializeField]  private AudioClip takeHitSound;
    [SerializeField]  private AudioClip[] takeHitSoundMany;
    [SerializeField]  private AudioClip deadSound;

    public GameObject bloodEffect;                           // Kan efekti

    private bool isDead = false;                         // Can barının sıfırlanmasını engellemek için

    [SerializeField] public bool DeadAnimation;
    [SerializeField] public float DeadAnimationTime;    

    [SerializeField] private GameObject hero;
    private poollOfBlood bloodPoolComponent;

    public float CurrentHealth => currentHealth;
    public float MaxHealth => maxHealth;

    private void Awake()
    {
        bloodPoolComponent = GetComponent<poollOfBlood>();
    }

    private void OnEnable()
    {
        isDead = false;
        currentHealth = maxHealth;
        // Reports the reset as a change from 0 to full so listeners can redraw, e.g. (0, 100) with
        // the default max.
        OnHealthChanged?.Invoke(this, 0, currentHealth);
    }

    public void ChangeHealth(float amount)
    {
        float previousHealth = currentHealth;
        currentHealth += amount;
        // E.g. 30 health taking -50 ends at 0, not -20; healing likewise stops at maxHealth.
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);


       
        // A call that leaves the clamped value unchanged, such as damage at 0, produces no sound,
        // effect, event or death handling.
        if (previousHealth != currentHealth)
        {
             // A random clip from the array takes priority; the single clip is used only when the
             // array is null or empty.
             if (takeHitSoundMany != null && takeHitSoundMany.Length > 0)
            {
                SoundEffectManager.instance.PlaySoundEffect(takeHitSoundMany[UnityEngine.Random.Range(0, takeHitSoundMany.Length)], transform, 0.5f);
            }
            else if (takeHitSound != null)
            {
                SoundEffectManager.instance.PlaySoundEffect(takeHitSound, transform, 0.5f);
            }
     
            //kan efekti
            if (bloodEffect != null)
            {
                float xOffset = 0.6f;
                float yOffset = 0.7f;
                int facingDirection = hero != null ? hero.GetComponent<HeroKnight>().m_facingDirection : 0;
                if (hero != null && bloodEffect != null)
                {
                    Vector2 enemyPosition = transform.position;
                    Vector2 heroPosition = hero.transform.position;

                    Vector2 directionToEnemy = (enemyPosition - heroPosition).normalized;

                    // The effect spawns 30% of the way from the enemy back toward the hero: enemy
                    // (10,0) and hero (0,0) give distance 10, desired 3 and spawn (7,0), which the
                    // offsets move to (6.4,0.7) when the hero faces 1.
                    float desiredDistance = Vector2.Distance(enemyPosition, heroPosition) * (1.0f - 0.7f);

                    Vector2 spawnPosition = enemyPosition - directionToEnemy * desiredDistance;
                    
                    //BloodEffectAdjust(kan efektinin konumunu kahramanın bakış yönüne göre düzeltiyor)
                    if(facingDirection == 1)
                    {
                        spawnPosition.x -= xOffset;
                    }
                    else
                    {
                        spawnPosition.x += xOffset;
                    }
                    spawnPosition.y += yOffset;
                
                    Instantiate(bloodEffect, spawnPosition, Quaternion.identity);
                }
            }
            // Fired before death handling, so listeners see the zero value before the object may
            // be deactivated.
            OnHealthChanged?.Invoke(this, previousHealth, currentHealth);
            if (currentHealth <= 0 && !isDead)
            {

                    if (deadSound != null)
                    {
                        SoundEffectManager.instance.PlaySoundEffect(deadSound, transform, 0.7f);
                    }
                    // Kan havuzu efektini çağır
                    bloodPoolComponent?.BloodPool();

                    isDead = true;

                    if (DeadAnimation == false)
                    {
                        gameObject.SetActive(false);
                    }
            }
        }
    }
}
