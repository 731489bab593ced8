/*
 * Drives one bee through three states: Idle, Follow and Attack. Each frame Update measures the
 * distance to the player and checks whether the queen bee is active. ChangeState switches the
 * state and sets the animator flags, FollowPlayer moves the bee and turns its sprite, and
 * AttackPlayer is a coroutine that deals damage on a cooldown while the bee stays in Attack.
 * isAttacking stops a second damage coroutine from starting, and OnDisable resets it when the bee
 * goes back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeeEnemy : MonoBehaviour
{
    public float moveSpeed = 2f;
    public float attackRange = 1f;
    [SerializeField] private float attackCooldown = 2f;
    [SerializeField] private float attackDamage = 10f;

    [SerializeField] private AudioSource soundFXObject;
    [SerializeField] private AudioClip beeSound;

    public Transform player;
    public GameObject playerObject;
    public Animator animator;
    private HealthSystem playerHealth;
    private bool isAttacking = false;
    /// <summary>
    /// Starts false to match an unflipped sprite; Flip sets flipX to true only while the bee faces
    /// right.
    /// </summary>
    private bool m_FacingRight = false; 
    [SerializeField] public GameObject queenBee;

    private enum State { Idle, Attack, Follow }
    private State currentState;
    private void Start()
    {
        
        soundFXObject.clip = beeSound;
        soundFXObject.loop = true;
        soundFXObject.volume = 0.2f;
        soundFXObject.Play();
        
        if (playerObject != null)
        {
            playerHealth = playerObject.GetComponent<HealthSystem>();
        }

        else
        {
            Debug.Log("boş");
        }

        currentState = State.Idle;
    }

    private void Update()
    {
        // An active queen makes idle bees follow at any distance and keeps followers from going
        // idle.
        bool isQueenBeeActive = queenBee.activeSelf;
        // No player health, or a player at exactly 0 health, sends every bee idle and stops all
        // chasing and attacking.
        if (playerHealth == null || playerHealth.CurrentHealth == 0)
        {
            ChangeState(State.Idle);
            return;
        }

        else
        {
            float distance = Vector2.Distance(transform.position, player.position);

            switch (currentState)
            {
                case State.Idle:
                    // An idle bee wakes when the player is closer than 5 units, for example at
                    // 4.9, or as soon as the queen is active.
                    if (distance < 5f || isQueenBeeActive)
                    {
                        ChangeState(State.Follow);
                    }
                    break;

                case State.Follow:
                    FollowPlayer(distance);

                    // FollowPlayer has already moved the bee closer, but this check still uses the
                    // distance measured before that step.
                    if (distance < attackRange)
                    {
                        ChangeState(State.Attack);
                    }

                    if (distance > 5f &&  !isQueenBeeActive)
                    {
                        ChangeState(State.Idle);
                    }
                    break;

                case State.Attack:
                    // Only one damage coroutine runs at a time; leaving Attack ends its loop after
                    // the current wait, and isAttacking clears at that point.
                    if (!isAttacking)
                    {
                        StartCoroutine(AttackPlayer());
                    }

                    if (distance > attackRange )
                    {
                        ChangeState(State.Follow);
                    }
                    break;
            }
        }
    }

    private void ChangeState(State newState)
    {
        if (currentState != newState)
        {
            currentState = newState;

            switch (newState)
            {
                case State.Idle:
                    animator.SetBool("isFollowing", false);
                    animator.SetBool("isAttacking", false);
                    break;

                case State.Follow:
                    
                    animator.SetBool("isAttacking", false);
                    animator.SetBool("isFollowing", true);
                    break;

                // isFollowing is left unchanged here; it stays true because Attack is entered only
                // from Follow.
                case State.Attack:
                    
                    animator.SetBool("isAttacking", true);
                    break;
            }
        }
    }

    private void FollowPlayer(float distance)
    {
        // Movement stops inside attackRange, so the bee holds still while it attacks, and
        // MoveTowards never carries it past the player.
        if (distance > attackRange)
        {
            Vector2 direction = (player.position - transform.position).normalized;
            transform.position = Vector2.MoveTowards(transform.position, player.position, moveSpeed * Time.deltaTime);

            if ((direction.x > 0 && !m_FacingRight) || (direction.x < 0 && m_FacingRight))
            {
                Flip();
            }
        }
    }

    private IEnumerator AttackPlayer()
    {
        isAttacking = true;

        // The first hit lands as soon as the coroutine starts, then one hit follows each
        // attackCooldown; with the defaults of 10 damage every 2 s that is 5 health per second.
        // The state is checked again only after each wait.
        while (playerHealth != null && currentState == State.Attack)
        {
            playerHealth.ChangeHealth(-attackDamage);
            yield return new WaitForSeconds(attackCooldown);
        }

        isAttacking = false;
    }

    /// <summary>
    /// Deactivation stops AttackPlayer mid-loop, so a bee back from the pool starts idle and can
    /// attack again.
    /// </summary>
    private void OnDisable()
    {
        isAttacking = false;
        ChangeState(State.Idle);
    }

    private void Flip()
    {
        m_FacingRight = !m_FacingRight;

        if (m_FacingRight)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        } else
        {
            GetComponent<SpriteRenderer>().flipX= false;
        }
    }
}
