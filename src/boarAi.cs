/*
 * Drives a boar enemy with a four-state machine that runs only while the player's HealthSystem
 * reports health above zero. In Walk it patrols between pointA and pointB, switches to Run to
 * chase a player within 10 units and 5 units of height, bites once when close and level, then
 * stuns itself for the cooldown and drops to Idle. Damage is noticed by comparing the
 * EnemyHealthSystem value with the last seen one, which leads to Hit and a 4 second stun. A
 * separate coroutine plays random grunts.
 */
using System.Collections;
using UnityEngine;

public class boarAi : MonoBehaviour
{
    public float moveSpeed = 2f;
  
    public float attackRange = 1f;           
    [SerializeField] private float attackCooldown  = 3f;  
    [SerializeField] private float attackDamage  = 10f;  
    // Ses dosyaları için
    [SerializeField] private AudioSource soundFXObject;
    [SerializeField] public AudioClip[] boarSounds;
    [SerializeField] public AudioClip hitSound;

    public Transform pointA;        
    public Transform pointB;        
    private Vector2 targetPoint;    
    public Transform player;        
    public GameObject playerObject;

    public bool m_FacingRight;    
    public Animator animator;                

    private HealthSystem playerHealth;       
    private EnemyHealthSystem enemyHealth;
    private bool isAttacking = false; 
    /// <summary>
    /// While true, Idle waits instead of returning to Walk and Run will not attack; Stun ignores
    /// new requests until it clears.
    /// </summary>
    private bool isStunned = false;  

    /// <summary>
    /// Last health value the state machine has acknowledged; any difference from currentHealth
    /// means the boar was hit since the Hit state last ran.
    /// </summary>
    private float oldHealth;
    private float currentHealth;
    
    private enum State
    {
        Idle,
        Walk,
        Run,
        Hit
    }
    private State currentState;

    private void Start()
    {
        // İlk olarak pointA'ya odaklan
        targetPoint = pointA.position;
        StartCoroutine(PlayBoarSound());
        // HealthSystem bileşeni al
        if (playerObject != null)
        {
            playerHealth = playerObject.GetComponent<HealthSystem>();
        }
        else
        {
            Debug.Log("Player object is null");
        }

        currentState = State.Idle;

        // Requires an EnemyHealthSystem on the same object; both values start at its max so no hit
        // is seen on the first frame.
        enemyHealth = GetComponent<EnemyHealthSystem>();
        currentHealth = enemyHealth.MaxHealth;
        oldHealth = currentHealth;
    }

    private void Update()
    {
        if(playerHealth != null && playerHealth.CurrentHealth > 0)
        {
            currentHealth = enemyHealth.CurrentHealth;
            float distanceToPlayer = Vector2.Distance(transform.position, player.position);
            // Oyuncunun y konumu ile boar'un arasındaki mesafe 5'ten küçük olmalı
            bool isPlayerAtSameLevel = Mathf.Abs(transform.position.y - player.position.y) < 5f;

            switch (currentState)
            {
                case State.Idle:
                    // If the boar is not stunned, the Walk change below runs in the same frame and
                    // replaces Hit; Walk then sees the same health difference on the next frame
                    // and enters Hit.
                    if (oldHealth != currentHealth)
                    {
                        ChangeState(State.Hit);
                    }
                    if (isStunned)
                        break;
                    ChangeState(State.Walk);
                    break;
                
                case State.Walk:
                    // Patrol moves only while the target point is within 45 units; farther away
                    // the boar stands still in Walk.
                    if (Vector2.Distance(transform.position, targetPoint) < 45f)
                    {
                        Patrol(); 
                    }
                    // Eğer oyuncu 10 birimden yakınsa ve y ekseninde 5 birimden az farktaysa saldırıya geçiyor
                    if (distanceToPlayer < 10f && isPlayerAtSameLevel)
                    {
                        ChangeState(State.Run); 
                    }
                    if (oldHealth != currentHealth)
                    {
                        ChangeState(State.Hit);
                    }
                    break;

                case State.Run:
                    // Run doubles the speed to 4; each exit from Run below sets it back to 2.
                    moveSpeed = 4f;
                    // Eğer oyuncuya dokunursa attackDamage kadar hasar almasını sağlıyor
                    if (!isAttacking && distanceToPlayer < attackRange && 
                        playerHealth != null && Mathf.Abs(transform.position.y - player.position.y) < 1f &&
                        !isStunned)            //Aynı hizadaysa ve stunlu değilse saldırıyor
                    {
                        moveSpeed = 2f;
                        AttackPlayer(); 
                        // The stun lasts attackCooldown (3 s by default) and keeps Idle from
                        // resuming Walk until it ends, so the boar pauses after each bite.
                        Stun(attackCooldown);
                        ChangeState(State.Idle);
                    }
                
                    // These checks still run on the attack frame, so the boar may also take one
                    // follow step at walking speed.
                    if (distanceToPlayer > 0.5f && isPlayerAtSameLevel)        //Y eksenine göre karakterin takip edilmesi
                    {
                        FollowPlayer(distanceToPlayer); 
                    }
                
                    if (distanceToPlayer > 10f)         //10 birim uzağa gittiğinde tekrar sıradan sürüklenmeye dönüyor
                    {
                        moveSpeed = 2f;
                        ChangeState(State.Walk); 
                    }

                    if (oldHealth != currentHealth)
                    {
                        moveSpeed = 2f;
                        ChangeState(State.Hit);
                    }
                    break;

                case State.Hit:
                    // Acknowledges the hit so it triggers once: health dropping from 100 to 90
                    // sets oldHealth to 90, stuns for 4 s, and Idle waits out the stun. A stun
                    // already running, such as the attack cooldown, is not extended.
                    oldHealth = currentHealth;
                    Stun(4f);
                    ChangeState(State.Idle);

                    break;
            }
        }
        else
        {
            ChangeState(State.Idle);       //Eğer nesne ölürse  default olarak State.Idle konumunda üstte sabitleniyor
        }
    }

    private void ChangeState(State newState)
    {
        // Animator flags are written only on a real change; Run and Hit leave IsWalk as it was,
        // and Hit also leaves IsRun.
        if (currentState != newState)
        {
            currentState = newState;
            
            switch (newState)
            {
                case State.Idle:
                    animator.SetBool("IsWalk", false); 
                    animator.SetBool("IsRun", false);
                    animator.SetBool("IsHit", false);
                    break;

                case State.Walk:
                    animator.SetBool("IsWalk", true);
                    animator.SetBool("IsRun", false);
                    animator.SetBool("IsHit", false);
                    break;

                case State.Run:
                    animator.SetBool("IsRun", true);
                    animator.SetBool("IsHit", false);
                    break;

                case State.Hit:
                    animator.SetBool("IsHit", true);
                    break;
            }
        }
    }

    private void FollowPlayer(float distance)
    {
        // oyuncuya yönelme 
        Vector2 direction = (player.position - transform.position).normalized;
        // The zeroed y affects only the facing test below; the move itself heads for the player's
        // full position.
        direction.y = 0; // Y ekseni olamadığı için 0 a eşitledipm 
        transform.position = Vector2.MoveTowards(transform.position, player.position, moveSpeed * Time.deltaTime);

        if ((direction.x > 0 && !m_FacingRight) || (direction.x < 0 && m_FacingRight))
        {
            Flip();
        }
    }

    private void AttackPlayer()
    {
        // Damage passes through HealthSystem.ChangeHealth, so a blocking player takes half, e.g. 5
        // of the default 10.
        playerHealth.ChangeHealth(-attackDamage);
        // Ses dosyasını çala
        SoundEffectManager.instance.PlaySoundEffect(hitSound, transform, 0.5f);
    }

    private void Flip()
    {
        m_FacingRight = !m_FacingRight;
        if (m_FacingRight)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
    }

    public void Stun(float duration)
    {
        if (!isStunned)
        {
            // Stuns do not stack or extend: a call made while already stunned does nothing.
            StartCoroutine(StunCoroutine(duration));
        }
    }

    private IEnumerator StunCoroutine(float duration)
    {
        isStunned = true;
        yield return new WaitForSeconds(duration);
        isStunned = false;
    }
    private void Patrol()
    {
        if (currentState == State.Walk)
        {
            // Karakteri pointA ve pointB arasında gezer
            Vector2 targetPosition = new Vector2(targetPoint.x, transform.position.y); 
            // The target keeps the boar's own y, so patrol movement is horizontal only.
            transform.position = Vector2.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);

            // Karakter point A veya B'ye ulaştığında hedefi değiştirir
            if (Vector2.Distance(transform.position, targetPosition) < 0.5f)
            {
                // Eğer targetPoint pointA'ya geldiyse, pointB'ye geçer, değilse tam tersi
                targetPoint = (targetPoint == (Vector2)pointA.position) ? pointB.position : pointA.position;

                // Karakter yönünü çevir
                if ((targetPoint.x > transform.position.x && !m_FacingRight) || 
                    (targetPoint.x < transform.position.x && m_FacingRight))
                {
                    Flip();
                }
            }
        }
    }
    /// <summary>
    /// Runs for the object's lifetime, picking a random clip every 2 to 5 seconds.
    /// </summary>
    private IEnumerator PlayBoarSound()
    {
        while (true)
        {
            // Rastgele bir ses seç
            if (boarSounds.Length > 0)
            {
                int randomIndex = Random.Range(0, boarSounds.Length);
                soundFXObject.clip = boarSounds[randomIndex];
                soundFXObject.volume = 0.2f;
                soundFXObject.Play();
                
                // Rastgele bir süre bekle
                float randomWaitTime = Random.Range(2f, 5f); // 2 ile 5 saniye arasında rastgele bir süre
                yield return new WaitForSeconds(randomWaitTime);
            }
            else
            {
                // Waiting a frame when there are no clips keeps the endless loop from locking the
                // game.
                yield return null;
            }
        }
    }
}
