/*
 * Runs a patrolling enemy through a five-state machine that Update evaluates each frame: Idle,
 * Walk between two patrol points, Fallow (chase) the player, Attack, and Dead. The machine only
 * runs while the player's HealthSystem reports health above zero; otherwise the skeleton is forced
 * back to Idle. Each active state first calls IfDead, which locks the state to Dead and, after a
 * short delay, spawns SKPrefabs above the skeleton and deactivates it. Attacks run as a coroutine
 * guarded by isAttacking, and ChangeState keeps the Animator bools in step with the state. A
 * coroutine started in Awake loops random ambient clips.
 */
using TMPro;
using UnityEngine;
using static PlayerInput_2D;

public class SkeletonAi : MonoBehaviour
{
    [SerializeField] private AudioSource soundFXObject;
    [SerializeField] public AudioClip[] boarSounds;
    [SerializeField] public AudioClip[] hitSound;
    [SerializeField] public AudioClip shieldHitSound;


    public Transform pointA; 
    public Transform pointB;
    /// <summary>
    /// Current patrol destination, toggled between pointA and pointB by Patrol; only its x is used
    /// for movement.
    /// </summary>
    private Vector2 targetPoint;
    
    public Transform player;
    public GameObject playerObject;
    public Animator animator;
    /// <summary>
    /// Set to 4 on every Fallow frame and back to 2 when leaving Fallow for Walk or Attack, so
    /// after the first chase the inspector value no longer applies.
    /// </summary>
    public float moveSpeed = 2f; 
    public float attackRange = 1f; 
    [SerializeField] private float attackCooldown = 3f;
    [SerializeField] private float attackDamage = 10f;
    private HealthSystem playerHealth;
    private EnemyHealthSystem enemyHealthSystem;
    private bool isAttacking = false;
    [SerializeField] GameObject SKPrefabs;
    /// <summary>
    /// Height above the skeleton's position at which SKPrefabs is spawned on death.
    /// </summary>
    [SerializeField] public float yOffset = 1.1f;
    private BoxCollider2D box;
    private HeroKnight hero;

    private enum State { Idle, Walk, Fallow, Attack, Dead }
    private State currentState;
    /// <summary>
    /// Tracks which way the sprite faces; Flip toggles it together with the sprite and the collider
    /// offset.
    /// </summary>
    public bool m_FacingRight = true;

    private void Awake()
    {
       

        // All three component lookups depend on playerObject, so without it playerHealth stays
        // null and Update keeps the skeleton Idle.
        if (playerObject != null)
        {
            playerHealth = playerObject.GetComponent<HealthSystem>();
            enemyHealthSystem = GetComponent<EnemyHealthSystem>();
            hero = playerObject.GetComponent<HeroKnight>();

            
        }
        else
        {
            Debug.Log("Player object is null");
        }


        if (pointA != null && pointB != null)
        {
            // Patrol starts by heading toward pointA.
            targetPoint = pointA.position; 
        }

        StartCoroutine(PlaySkeletonSound());
        currentState = State.Idle;
        box = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        if (playerHealth != null && playerHealth.CurrentHealth > 0)
        {
            float distance = Vector2.Distance(transform.position, player.position);
            float distanceToTarget = Vector2.Distance(transform.position, targetPoint);
            // The player counts as on the same level when the vertical gap is under 5 units:
            // skeleton at y 0 and player at y 4.9 qualifies, player at y 5 does not.
            bool isPlayerAtSameLevel = Mathf.Abs(transform.position.y-player.position.y) < 5;
            switch (currentState)
            {
                case State.Idle:
                    IfDead();
                    // With both points set, the skeleton walks whenever its current patrol target
                    // is within 45 units.
                    if (pointA != null && pointB != null && distanceToTarget < 45f)
                    {
                        ChangeState(State.Walk);
                        return;
                    }
                    else if (distance < 10f && isPlayerAtSameLevel)
                    {
                        ChangeState(State.Fallow);
                        return;
                    }
                    break;

                case State.Walk:
                    IfDead();
                    if (distanceToTarget < 45)
                    {
                        Patrol();
                    }
                    if(distance < 10f && isPlayerAtSameLevel)
                    {
                        ChangeState(State.Fallow);
                        return;
                    }
                    break;
                case State.Fallow:
                    IfDead();
                    moveSpeed = 4;
                    if (distance > 0.5f &&  isPlayerAtSameLevel ){
                        FollowPlayer(distance);
                    }
                    // Leaving the chase beyond 10 units does not return, so the attack check below
                    // still runs this frame.
                    if (distance > 10f)
                    {
                        moveSpeed = 2;
                        ChangeState(State.Walk);
                    }
                    if (distance < attackRange)
                    {
                        moveSpeed = 2;
                        ChangeState(State.Attack);
                        return;
                    }
                    break;
                case State.Attack:

                    IfDead();
                    if (distance > attackRange)
                    {
                        ChangeState(State.Fallow);
                        return;
                    }
                    else if (!isAttacking && currentState != State.Dead)
                    {
                        // The integer overload of Random.Range excludes its upper bound, so
                        // attackType is 0 or 1.
                        int attackType = Random.Range(0,2);
                        animator.SetInteger("attackType", attackType);
                        StartCoroutine(AttackPlayer()); // đòn đánh tiếp theo
                    }
                    break;
            }
        }
        else
        {
            // With the player dead or no HealthSystem found, the skeleton drops to Idle and no
            // state logic runs.
            ChangeState(State.Idle);
        }
    }

    /// <summary>
    /// Animator bools change only on a real transition, so calling this every frame with the same
    /// state does nothing. Dead is final.
    /// </summary>
    void ChangeState(State newState)
    {
        if (currentState != newState && currentState != State.Dead)
        {
            currentState = newState;

            switch (newState)
            {
                case State.Dead:
                    animator.SetBool("IsDead", true);
                    break;
                case State.Idle:
                    animator.SetBool("IsAttacking", false);
                    animator.SetBool("IsWalking", false);
                    break;
                case State.Walk:
                    animator.SetBool("IsWalking", true);
                    animator.SetBool("IsAttacking", false);
                    break;
                case State.Fallow:
                    animator.SetBool("IsWalking", true);
                    animator.SetBool("IsAttacking", false);
                    break;
                case State.Attack:
                    animator.SetBool("IsAttacking", true);
                    animator.SetBool("IsWalking", false);
                    break;
            }
        }
    }

    private void IfDead()
{
    // Without an EnemyHealthSystem the skeleton can never enter Dead.
    if (enemyHealthSystem != null && enemyHealthSystem.CurrentHealth <= 0)
    {

        ChangeState(State.Dead);
        

        // Update's switch has no Dead case, so after this frame IfDead is not reached again from
        // there. Any transition attempted later in the same case is ignored by ChangeState.
        StartCoroutine(WaitAndDestroy());
    }
}

private System.Collections.IEnumerator WaitAndDestroy()
{
    // Waits a third of a second before spawning the replacement and hiding the skeleton.
    yield return new WaitForSeconds(0.333f);

   
    if (SKPrefabs != null)
    {
        // With the default yOffset of 1.1, the prefab appears 1.1 units above the skeleton's
        // position.
        Instantiate(SKPrefabs, transform.position  + new Vector3(0,yOffset,0), Quaternion.identity);
            
    }
        // Deactivating the object also stops the coroutines running on it, including the ambient
        // sound loop.
        gameObject.SetActive(false);
}

    void FollowPlayer(float distance)
    {
        

        Vector2 directionToPlayer = (player.position - transform.position).normalized;
        // The cleared y only affects the facing decision below; MoveTowards still heads for the
        // player's full position, including height.
        directionToPlayer.y = 0; 
        transform.position = Vector2.MoveTowards(transform.position, player.position, moveSpeed * Time.deltaTime);

        // Flips only when the horizontal direction disagrees with the current facing, so a player
        // directly above or below causes no flip.
        if ((directionToPlayer.x > 0 && !m_FacingRight) || (directionToPlayer.x < 0 && m_FacingRight))
        {
            Flip();
        } 
    }
    private System.Collections.IEnumerator AttackPlayer()
    {
        isAttacking = true;

        // Range is rechecked when the coroutine starts. Damage is dealt immediately, then the
        // cooldown runs.
        float distance = Vector2.Distance(transform.position, player.position);

        if (playerHealth != null && distance < attackRange && isAttacking)
        {
            playerHealth.ChangeHealth(-attackDamage);


            if (hitSound != null)
            {
                // When the hero is blocking, the shield clip plays; otherwise a regular hit clip
                // plays.
                if (hero.m_blocking && shieldHitSound != null)
                {
                    SoundEffectManager.instance.PlaySoundEffect(shieldHitSound, transform, 0.5f);

                }
                else
                {
                   
                    // Picks index 0 or 1, so hitSound needs at least two entries.
                    int randomHitSound = Random.Range(0, 2);
                    SoundEffectManager.instance.PlaySoundEffect(hitSound[randomHitSound], transform, 0.5f);
                }
            }
        }

        // isAttacking is cleared only after the cooldown, which is what throttles the Attack
        // state's calls.
        yield return new WaitForSeconds(attackCooldown);
        isAttacking = false;
    }


    void Flip()
    {
        m_FacingRight = !m_FacingRight;

        // Both branches mirror the collider offset, so the hitbox stays on the side the sprite
        // faces.
        if (m_FacingRight)
        {
            GetComponent<SpriteRenderer>().flipX = false;
            FlipCollider();
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
            FlipCollider();
        }
    }
    private void FlipCollider()
    {
        if (box != null)
        {
            Vector2 offset = box.offset;
            // Negating x mirrors the offset across the skeleton's origin, for example 0.3 becomes
            // -0.3.
            offset.x *= -1;
            box.offset = offset;
        }
    }

    private void Patrol()
    {
        if (pointA != null && pointB != null )
        {
            // Keeps the current y so patrol movement is purely horizontal.
            Vector2 targetPosition = new Vector2(targetPoint.x, transform.position.y);


            transform.position = Vector2.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);

            // Within half a unit the patrol point counts as reached and the target swaps.
            if (Vector2.Distance(transform.position, targetPosition) < 0.5f)
            {

                // If the target was pointA it becomes pointB; any other value sends the skeleton
                // back to pointA.
                targetPoint = (targetPoint == (Vector2)pointA.position) ? pointB.position : pointA.position;


                // Turns to face the new target as soon as it is chosen, before moving toward it.
                if ((targetPoint.x > transform.position.x && !m_FacingRight) || (targetPoint.x < transform.position.x && m_FacingRight))
                {
                    Flip();
                }


            }

        } 
    }
    private System.Collections.IEnumerator PlaySkeletonSound()
    {
        // The loop only starts when clips are assigned; without them the coroutine ends
        // immediately.
        if (boarSounds.Length > 0 && boarSounds != null)
        {
            while (true)
            {
                int randomIndex = Random.Range(0, boarSounds.Length);
                soundFXObject.clip = boarSounds[randomIndex];
                soundFXObject.volume = 0.2f;
                soundFXObject.Play();

                // The float overload of Random.Range includes both ends, so the pause between
                // ambient sounds lasts 2 to 5 seconds.
                float sleepTime = Random.Range(2f, 5f);


                yield return new WaitForSeconds(sleepTime);
            }
        }

    }
}
