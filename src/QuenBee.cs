using UnityEngine;
using System.Collections;

/// <summary>
/// Boss that follows the player, dives at them, retreats to its spawn point, wanders and then
/// repeats while the player stays in range.
/// </summary>
public class QuenBee : MonoBehaviour
{
    [SerializeField] private AudioSource soundFXObject;
    [SerializeField] private AudioClip beeSound;
    public float moveSpeed = 2f;                    // Hareket hızı
    public float attackRange = 1f;                  // Saldırı mesafesi
    public float retreatSpeed = 5f;                 // Geri çekilme hızı
    public float attackSpeed = 10f;                 // Dalma hızı (saldırı hızı)
    [SerializeField] private float attackCooldown  = 2f;  // Her saldırı arasındaki bekleme süresi

    public GameObject crown;                        //Ölünce taç objesini aktif etmek için ekliyoruz
    public Transform player;                        // Oyuncunun (hedef) Transform'u
    public GameObject playerObject;
    public Animator animator;                       // Animator referansı
    public Vector2 randomMoveRange = new Vector2(5f, 5f);  // Rastgele hareket aralığı

    private HealthSystem playerHealth;              // Oyuncunun HealthSystem'i
    [SerializeField]  private float attackDamage;                 // Saldırı hasarı
    /// <summary>
    /// Keeps each dive to one hit even if the bee stays within 0.5 units.
    /// </summary>
    private bool hasDealtDamage = false;            // Her saldırıda hasar verilip verilmediğini kontrol eder
    private bool isAttacking = false;               // Aynı anda sadece bir saldırı gerçekleşmesini kontrol eder
    private bool m_FacingRight = false;             //Yön değiştirme için true/false
    private State currentState;                     // Mevcut durum
    private Vector3 initialPosition;                // Boss'un başlangıç konumu
    private float distanceToPlayer;                 //Düşmanla oyuncu arasındaki mesafe

    private enum State
    {
        Idle,
        Attack,
        Follow
    }

    void Start()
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
        // The spawn position is the anchor for every retreat and random wander.
        initialPosition = transform.position;
    }

    /// <summary>
    /// Killing or disabling the boss reveals the crown and cancels any attack still running.
    /// </summary>
    private void OnDisable()
    {
        if (crown != null)
        {
            crown.SetActive(true);
        }
        StopAllCoroutines();
        isAttacking = false;
    }
    private void Update()
    {
        bool isPlayerAlive = false;
        // Without the player's HealthSystem the boss stays idle.
        if (playerHealth != null && playerHealth.CurrentHealth > 0)
        {
            isPlayerAlive = true;
        }

        if (isPlayerAlive)
        {
            distanceToPlayer = Vector2.Distance(transform.position, player.position); // Karakterle arasındaki mesafe
            
            switch (currentState)
            {
                case State.Idle:
                    if (distanceToPlayer < 10f) // Eğer oyuncu yakınsa, tekrar dövüşmeye başla
                    {
                        ChangeState(State.Follow);
                    }
                    break;

                case State.Follow:
                    if (distanceToPlayer > attackRange && !isAttacking)
                    {
                        FollowPlayer(distanceToPlayer);
                    }
                    // isAttacking keeps a second AttackRoutine from starting while one is running.
                    if (distanceToPlayer < attackRange && !isAttacking)
                    {
                        isAttacking = true;
                        StartCoroutine(AttackRoutine());
                    }

                    // Idle resumes only within 10 units, so between 10 and 20 units the bee keeps
                    // following.
                    if (distanceToPlayer > 20f)
                    {
                        ChangeState(State.Idle); // Oyuncu çok uzaksa boss beklemeye geçiyor
                    }

                    break;

                case State.Attack:
                    break;
            }
        }
        else
        {
            ChangeState(State.Idle);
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

                case State.Attack:
                    animator.SetBool("isAttacking", true);
                    break;
            }
        }
    }

    private void FollowPlayer(float distance)
    {
        if (distance > attackRange)
        {
            Vector2 direction = (player.position - transform.position).normalized;
            transform.position = Vector2.MoveTowards(transform.position, player.position, moveSpeed * Time.deltaTime);

            // Yön değiştirme
            if ((direction.x > 0 && !m_FacingRight) || (direction.x < 0 && m_FacingRight))
            {
                Flip();
            }
        }
    }

    private void Flip()
    {
        m_FacingRight = !m_FacingRight;

        // Boss'un yönünü çevir
        if (m_FacingRight)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
    }


    IEnumerator AttackRoutine()
    {

        // distanceToPlayer is refreshed inside the loop and again at its end, so the loop sees
        // movement made by the coroutine itself.
        while (distanceToPlayer < attackRange)
        {
            // Animator'da saldırıyı başlatma
            isAttacking = true;
            ChangeState(State.Attack);
            hasDealtDamage = false; // Saldırı başlangıcında, hasar bayrağını sıfırlıyoruz

            // Hedef konumu oyuncunun konumuna göre belirle
            Vector3 attackTarget = player.position;

            // Oyuncuya hızla yönelirken
            while (Vector2.Distance(transform.position, attackTarget) > 0.5f)
            {
                distanceToPlayer = Vector2.Distance(transform.position, player.position);
                if (distanceToPlayer > attackRange)
                {
                    // Cancels the dive once the player is outside attackRange.
                    break;
                }

                transform.position = Vector2.MoveTowards(transform.position, attackTarget, attackSpeed * Time.deltaTime);

                // Eğer oyuncuya yeterince yakınlaşırsak ve hasar henüz verilmemişse, oyuncuya hasar ver
                if (Vector2.Distance(transform.position, player.position) <= 0.5f && !hasDealtDamage)
                {
                    playerHealth.ChangeHealth(-attackDamage);
                    hasDealtDamage = true; // Hasar verildiğini işaretle
                    break;
                }
                yield return null;
            }

            // Saldırıdan sonra biraz bekleyip geri çekilme yapıyoruz
            yield return new WaitForSeconds(0.5f);  // Saldırıdan sonraki kısa bekleme

            // Geri çekilme
            ChangeState(State.Follow);
            // Follow is set again for the animation, but Update still drives nothing while
            // isAttacking is true.
            Vector3 retreatTarget = initialPosition;

            // Geri çekilme işlemi
            while (Vector2.Distance(transform.position, retreatTarget) > 0.5f)
            {
                transform.position = Vector2.MoveTowards(transform.position, retreatTarget, retreatSpeed * Time.deltaTime);
                yield return null;
            }

            // Bekleme (rastgele bir süre geri çekilirken)
            float patrolDuration = Random.Range(1f, 3f);  // 1-3 saniye arası bekleme
            float elapsedTime = 0f;

            // Rastgele bekleme ve hareket etme
            while (elapsedTime < patrolDuration)
            {
                // Geri çekilirken rastgele bir hedef belirleyin
                Vector2 randomPosition = initialPosition + new Vector3(Random.Range(-randomMoveRange.x, randomMoveRange.x), 
                                                                        Random.Range(0, randomMoveRange.y), 0);

                // Geri çekilme hareketini gerçekleştirin
                while (Vector2.Distance(transform.position, randomPosition) > 0.5f && elapsedTime < patrolDuration)
                {
                    transform.position = Vector2.MoveTowards(transform.position, randomPosition, retreatSpeed * Time.deltaTime);
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }

                // Kısa bir süre bekle
                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(attackCooldown);

            distanceToPlayer = Vector2.Distance(transform.position, player.position);
        }

        isAttacking = false;
        ChangeState(State.Follow);        
    }
}
