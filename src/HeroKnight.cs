/*
 * Controls the player knight from input each frame: running and facing, three-step attack combos
 * that hit enemies in a circle, blocking, rolling with a shorter collider, jumping, wall sliding
 * and wall jumping, plus the footstep, jump, landing and death sounds. Update first advances the
 * timers and syncs grounding with child sensor objects, then applies movement and wall handling,
 * then runs at most one action from an else-if chain in this order: attack, block, block release,
 * roll, jump, run. bloodScript reads m_facingDirection to pick a sprite facing the right way.
 * Death plays the death animation and loads scene 1 after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HeroKnight : MonoBehaviour
{
    [SerializeField] AudioSource soundFXObject;
    [SerializeField] public float m_speed = 4.0f;
    [SerializeField] private float m_jumpForce = 7.5f;
    [SerializeField] private float m_rollForce = 6.0f;
    [SerializeField] private bool m_noBlood = false;
    [SerializeField] private GameObject m_slideDust;
    [SerializeField] AudioClip walkSound;  // Yürüme sesi
    [SerializeField] AudioClip[] swordSound;
    [SerializeField] AudioClip jumpSound;
    [SerializeField] AudioClip landSound;
    [SerializeField] AudioClip dieSound;

    private PlayerGroundCheck groundCheck;


    private Animator m_animator;
    private Rigidbody2D m_body2d;
    private Sensor_HeroKnight m_groundSensor;
    private Sensor_HeroKnight m_wallSensorR1;
    private Sensor_HeroKnight m_wallSensorR2;
    private Sensor_HeroKnight m_wallSensorL1;
    private Sensor_HeroKnight m_wallSensorL2;

    public Transform attackCollider;
    public float attackRange = 1f;
    public int damage = 10;
    public BoxCollider2D characterCollider;
    public LayerMask enemyLayer;

    /// <summary>
    /// Set to 1 while soundFXObject plays the footstep clip, so stopping on idle cuts only
    /// footsteps and not other clips on that source.
    /// </summary>
    private int soundfx = 0;
    /// <summary>
    /// Starts at 1, so the landing sound plays on the first grounded frame after spawning and again
    /// after each jump; it drops to 0 once the sound has played.
    /// </summary>
    private int jumped = 1;
    private bool m_isWallSliding = false;
    private bool m_grounded = false;
    private bool m_rolling = false;
    public int m_facingDirection = 1;
    private int m_currentAttack = 0;
    private float m_timeSinceAttack = 0.0f;
    /// <summary>
    /// Starting at 1 lets normal movement run from the first frame, because the 0.2 s wall-jump
    /// lockout already counts as over.
    /// </summary>
    private float m_timeSinceWallJump = 1.0f;
    private float m_delayToIdle = 0.0f;
    /// <summary>
    /// A roll lasts 8/14, about 0.571 s, after which Update ends it and restores the collider.
    /// </summary>
    private float m_rollDuration = 8.0f / 14.0f;
    private float m_rollCurrentTime;

    // Yürüme sesi için değişkenler
    [SerializeField] public float walkSoundInterval = 0.5f;  // Yürüme sesinin aralığı
    private float lastWalkSoundTime;

    public bool m_blocking = false;

    // Use this for initialization
    void Start()
    {
        groundCheck = GetComponent<PlayerGroundCheck>();
        m_animator = GetComponent<Animator>();
        m_body2d = GetComponent<Rigidbody2D>();
        // Each sensor is a child found by its exact name; if no child has that name, Find returns
        // null and this line throws.
        m_groundSensor = transform.Find("GroundSensor").GetComponent<Sensor_HeroKnight>();
        m_wallSensorR1 = transform.Find("WallSensor_R1").GetComponent<Sensor_HeroKnight>();
        m_wallSensorR2 = transform.Find("WallSensor_R2").GetComponent<Sensor_HeroKnight>();
        m_wallSensorL1 = transform.Find("WallSensor_L1").GetComponent<Sensor_HeroKnight>();
        m_wallSensorL2 = transform.Find("WallSensor_L2").GetComponent<Sensor_HeroKnight>();
        
        
        
    }

    // Update is called once per frame
    void Update()
    {
        // Escape loads scene index 0 asynchronously in any state.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadSceneAsync(0);
        }

        m_timeSinceAttack += Time.deltaTime;
        m_timeSinceWallJump += Time.deltaTime;

        if (m_rolling)
            m_rollCurrentTime += Time.deltaTime;

        // The roll timer counts only while rolling and goes back to 0 when the roll ends; at 60
        // fps the roll ends on about frame 35, the first frame past 0.571 s.
        if (m_rollCurrentTime > m_rollDuration && m_rolling)
        {
            m_rolling = false;
            ColliderNormal();
            m_rollCurrentTime = 0;
        }

        // These two checks keep m_grounded in step with the ground sensor and update the animator
        // only when the value changes.
        if (!m_grounded && m_groundSensor.State())
        {
            m_grounded = true;
            m_animator.SetBool("Grounded", m_grounded);
        }

        if (m_grounded && !m_groundSensor.State())
        {
            m_grounded = false;
            m_animator.SetBool("Grounded", m_grounded);
        }

        // The keyboard and d-pad axes are added together, so holding both the same way can reach 2
        // and double the run speed.
        float inputX = Input.GetAxis("Horizontal") + Input.GetAxis("DPadHorizontal"); 

        if (inputX > 0)
        {
            GetComponent<SpriteRenderer>().flipX = false;
            m_facingDirection = 1;

            // The attack point keeps its distance from the knight but moves to the facing side:
            // its local x takes the facing sign, and the scale mirrors it. With zero input, facing
            // stays as it was.
            attackCollider.localPosition = new Vector3(Mathf.Abs(attackCollider.localPosition.x), attackCollider.localPosition.y, 0);
            attackCollider.localScale = new Vector3(1, 1, 1);
        }
        else if (inputX < 0)
        {
            GetComponent<SpriteRenderer>().flipX = true;
            m_facingDirection = -1;

            attackCollider.localPosition = new Vector3(-Mathf.Abs(attackCollider.localPosition.x), attackCollider.localPosition.y, 0);
            attackCollider.localScale = new Vector3(-1, 1, 1);
        }

        // During a roll, and for 0.2 s after a wall jump, the horizontal velocity is not
        // overwritten, so the push set below carries the knight.
        if (!m_rolling && m_timeSinceWallJump > 0.2f)
        {
            m_body2d.linearVelocity = new Vector2(inputX * m_speed, m_body2d.linearVelocity.y);
        }

        m_animator.SetFloat("AirSpeedY", m_body2d.linearVelocity.y);

        // UpdateWallSlide runs before WallJump so that a wall jump this frame sees the current
        // slide state.
        UpdateWallSlide();

        WallJump();

        // On a frame where E goes down, the whole action chain is skipped unless the knight is
        // rolling.
        if (!Input.GetKeyDown("e") || m_rolling)
        {
            // Attacks need more than 0.25 s since the last one. The counter goes 1, 2, 3, then
            // back to 1, and returns to 1 after a gap of more than 1 s; attacks 0.3 s apart play
            // Attack1, Attack2, Attack3, Attack1. The hit itself does not depend on the counter.
            if ((Input.GetMouseButtonDown(0) || Input.GetKeyDown("joystick button 2")) && m_timeSinceAttack > 0.25f && !m_rolling)
            {
                Attack();
                SoundEffectManager.instance.PlayRandomSoundEffect(swordSound, transform, 0.5f);
                m_currentAttack++;

                if (m_currentAttack > 3)
                    m_currentAttack = 1;

                if (m_timeSinceAttack > 1.0f)
                    m_currentAttack = 1;

                m_animator.SetTrigger("Attack" + m_currentAttack);
                m_timeSinceAttack = 0.0f;
            }
            // Block
            else if ((Input.GetMouseButtonDown(1) || Input.GetKeyDown("joystick button 1")) && !m_rolling)
            {
                m_animator.SetTrigger("Block");
                m_animator.SetBool("IdleBlock", true);
                m_blocking = true;
            }
            else if (Input.GetMouseButtonUp(1) || Input.GetKeyUp("joystick button 1"))
            {
                // The release branch belongs to the same chain, so it runs only on a frame where
                // no attack started and no block was pressed.
                m_animator.SetBool("IdleBlock", false);
                m_blocking = false;
            }

            // Roll
            else if ((Input.GetKeyDown("left shift") || Input.GetKeyDown("joystick button 5")) && !m_rolling && !m_isWallSliding)
            {
                // A roll cannot start while wall sliding. It shortens the collider and sets speed
                // to m_rollForce in the facing direction, and input does not override that speed
                // until the roll ends.
                ColliderShorter();
                m_rolling = true;
                m_animator.SetTrigger("Roll");
                m_body2d.linearVelocity = new Vector2(m_facingDirection * m_rollForce, m_body2d.linearVelocity.y);
            }

            // Jump
            else if ((Input.GetKeyDown("space") || Input.GetKeyDown("joystick button 0")) && m_grounded && !m_rolling && !m_isWallSliding)
            {
                // A jump stops any clip on soundFXObject, then plays its own sound through
                // SoundEffectManager; setting jumped to 1 arms the landing sound.
                if (soundFXObject.isPlaying)
                {
                    soundFXObject.Stop();  // Diğer sesleri durdur
                }
                // Jump sesini çal
                SoundEffectManager.instance.PlaySoundEffect(jumpSound, transform,0.5f);
                jumped = 1;
                m_animator.SetTrigger("Jump");
                m_grounded = false;
                m_animator.SetBool("Grounded", m_grounded);
                m_body2d.linearVelocity = new Vector2(m_body2d.linearVelocity.x, m_jumpForce);
                // Turning the ground sensor off for 0.2 s stops the ground it still touches from
                // setting m_grounded back to true on the next frames.
                m_groundSensor.Disable(0.2f);
            }
            // Run
            else if (Mathf.Abs(inputX) > Mathf.Epsilon)
            {
                // Yürüme sesi çıkartma
                if (Time.time - lastWalkSoundTime > walkSoundInterval && groundCheck.CurrentGround == "Grass")
                {
                    // Sadece bir film sesinin açık olmadığından emin olmak için kontrol
                    if (!soundFXObject.isPlaying)
                    {
                        // Footsteps play only when PlayerGroundCheck reports Grass, at most once
                        // per walkSoundInterval, and never over another clip on this source.
                        soundFXObject.clip = walkSound;  // Yürüme sesi
                        soundFXObject.loop = false;  // Ses bir kez oynatılacak
                        soundFXObject.volume = 0.3f;  // Sesin seviyesi
                        soundFXObject.Play();  // Ses başlatılıyor
                        soundfx = 1;
                    }
                    // The timer resets even when the source was busy, so the next try waits a full
                    // interval.
                    lastWalkSoundTime = Time.time;
                }

                               
                // Running sets a 0.05 s grace period that the countdown below uses before the
                // animation returns to idle.
                m_delayToIdle = 0.05f;
                m_animator.SetInteger("AnimState", 1);
            }
        }

        // Durduğunda yürüme sesini durdur
        if (!m_grounded || m_rolling || inputX == 0)
        {
            // Footsteps stop when the knight is in the air, rolling, or has no input; only a clip
            // marked by soundfx is cut.
            if (soundFXObject.isPlaying && soundfx == 1)
            {
                soundFXObject.Stop();  // Ses durduruluyor
                soundfx = 0;
            }
        }

        // The landing sound plays once per jump; on that frame the idle countdown is skipped.
        if (m_grounded && jumped == 1) 
        {
            SoundEffectManager.instance.PlaySoundEffect(landSound, transform, 0.5f);
            jumped = 0;
        }
        else
        {
            // The countdown runs on every other frame, including running frames, where the run
            // branch has just reset it to 0.05 s. At 60 fps, AnimState drops to 0 about three
            // frames after input stops.
            m_delayToIdle -= Time.deltaTime; // Animation delay
            if (m_delayToIdle < 0)
                m_animator.SetInteger("AnimState", 0);
        }

        
    }

    

    // Animation Events
    void AE_SlideDust()
    {
        // Called by an animation event: dust appears at the lower wall sensor on the facing side
        // and is mirrored through its x scale.
        Vector3 spawnPosition;

        if (m_facingDirection == 1)
            spawnPosition = m_wallSensorR2.transform.position;
        else
            spawnPosition = m_wallSensorL2.transform.position;

        if (m_slideDust != null)
        {
            GameObject dust = Instantiate(m_slideDust, spawnPosition, gameObject.transform.localRotation);
            dust.transform.localScale = new Vector3(m_facingDirection, 1, 1);
        }
    }

    public void Death()
    {
        // Passes m_noBlood to the animator along with the Death trigger; DisableAfterDelay then
        // turns this script off after 1 s and loads scene 1.
        SoundEffectManager.instance.PlaySoundEffect(dieSound, transform, 0.5f);
        m_animator.SetBool("noBlood", m_noBlood);
        m_animator.SetTrigger("Death");
        StartCoroutine(DisableAfterDelay());
    }
    private IEnumerator DisableAfterDelay()
    {
        yield return new WaitForSeconds(1);
        GetComponent<HeroKnight>().enabled = false;
        SceneManager.LoadScene(1);
    }

    private void Attack()
    {
        // Finds every collider on enemyLayer within attackRange of the attack point, but damages
        // only those tagged Enemy that have an EnemyHealthSystem, each by damage (10 by default).
        Collider2D[] hitEnemies = Physics2D.OverlapCircleAll(attackCollider.position, attackRange, enemyLayer);

        foreach (Collider2D enemy in hitEnemies)
        {
            if (enemy.CompareTag("Enemy"))
            {
                EnemyHealthSystem enemyHealth = enemy.GetComponent<EnemyHealthSystem>();
                if (enemyHealth != null)
                {
                    enemyHealth.ChangeHealth(-damage);
                }
            }
        }
    }



    void UpdateWallSlide()
    {
        // Because && binds tighter than ||, a wall counts only when both sensors on the same side
        // report contact.
        bool isTouchingWall = m_wallSensorR1.State() && m_wallSensorR2.State() || m_wallSensorL1.State() && m_wallSensorL2.State();
        bool isFalling = m_body2d.linearVelocity.y < 0; 

        // Sliding needs wall contact, no ground and a downward speed; it sets the fall speed to
        // exactly 2 units per second each frame, so a slower fall is sped up as well.
        if (isTouchingWall && !m_grounded && isFalling)
        {
            m_isWallSliding = true;
            m_body2d.linearVelocity = new Vector2(m_body2d.linearVelocity.x, -2f);
        }
        else
        {
            m_isWallSliding = false;
        }

        
        m_animator.SetBool("WallSlide", m_isWallSliding);
    }

    void WallJump()
    {
        // A wall jump reads the "Jump" input button, not the space and joystick keys used for
        // ground jumps.
        if (m_isWallSliding && Input.GetButtonDown("Jump"))
        {
            float horizontalJumpForce = 15f;
            float verticalJumpForce = 8f;

            // The push points away from the facing side, so facing right (1) gives an impulse of
            // (-15, 8). Velocity is zeroed first so the impulse starts from rest, and resetting
            // m_timeSinceWallJump keeps Update from overwriting the x speed for 0.2 s.
            Vector2 jumpDirection = new Vector2(horizontalJumpForce * -m_facingDirection, verticalJumpForce);

            m_body2d.linearVelocity = Vector2.zero;

            m_body2d.AddForce(jumpDirection, ForceMode2D.Impulse);
            m_timeSinceWallJump = 0.0f;

            m_isWallSliding = false;
            m_animator.SetBool("WallSlide", m_isWallSliding);
        }
    }

    /// <summary>
    /// About halves the collider height (1.262634 to 0.6314416) and lowers its centre to match, so
    /// the bottom edge stays near y 0.062; ColliderNormal restores both values.
    /// </summary>
    void ColliderShorter()
    {
        // Collider2D'nin boyutu ve offset'ini al
        characterCollider.size = new Vector2(characterCollider.size.x, 0.6314416f);
        characterCollider.offset = new Vector2(characterCollider.offset.x, 0.3780873f);
    }

    void ColliderNormal()
    {
        // Collider2D'nin boyutu ve offset'ini al
        characterCollider.size = new Vector2(characterCollider.size.x, 1.262634f);
        characterCollider.offset = new Vector2(characterCollider.offset.x, 0.6936833f);
    }
}
