/*
 * Shared enemy behaviour built on Entity: each frame it runs the base update, then the current
 * state's Update, then hides the counter-attack marker once it no longer applies. FlipController
 * turns the enemy toward the player while in aggro, after a flipInterval delay run through
 * BusyFor, whose busy flags other code can poll. Raycast helpers feed the per-frame sensor flags
 * that EnemyState refreshes, and the damage overrides set knockback and stun direction. The enemy
 * registers with EnemyManager on enable and is removed on destroy, and its sound effects are
 * picked by child order and replayed with small random pitch shifts.
 */
using System;
using System.Collections;
using System.Collections.Generic;



using UnityEngine;


public class Enemy : Entity
{
    /// <summary>
    /// Sign of the player's horizontal offset (1 right, -1 left, 0 level); FlipController refreshes
    /// it even when flipping is blocked.
    /// </summary>
    public float moveDirection;

    [Header("Enemy info")]
    public string enemyId;
    public string enemyName;

    public EnemyType enemyType;
    public GameObject bossHealthBar;

    public EnemyStateMachine stateMachine { get; private set; }
    public EnemyStats enemyStats { get; private set; }

    [Header("Hit Something Sound Effects")]
    public AudioSource hitPlayerSound;
    public float originalHitPlayerSoundPitch;

    [Header("Regular Attack Sound Effects")]
    public AudioSource regularAttackSound;
    public float orinigalRegularAttackSoundPitch;

    [Header("Was Hit Sound Effects")]
    public AudioSource wasHitSound;
    public float originalWasHitSoundPitch;

    [Header("Miss Sound Effects")]
    public AudioSource missSound;
    public float originalMissSoundPitch;

    [Header("Sound Effects")]
    public AudioSource deadSound;

    [Header("Enemy Level info")]
    public GameObject enemyLevel;

    [Header("Past info")]
    public float relativeStunDir;
    public Coroutine swordBuffCoroutine;
    public Transform pastCrystalGenerateTransform;

    [SerializeField] private GameObject pastCrystalPrefab;

    [Header("Flip info")]
    public bool canFlip;

    /// <summary>
    /// True while a BusyFor "Flip" wait is pending; FlipController clears it by hand when it
    /// cancels that wait.
    /// </summary>
    public bool busyForFlipReturn;
    public float flipInterval;

    /// <summary>
    /// flipDelayCoroutine tracks a pending delayed flip and flipCoroutine a rotation in progress;
    /// FlipController schedules a new flip only when both are null.
    /// </summary>
    public Coroutine flipDelayCoroutine;
    public Coroutine flipCoroutine;

    [Header("Player related")]
    public Player player;

    public bool hitPlayer;
    public bool detectedPlayer;

    [SerializeField] protected LayerMask whatIsPlayer;
    [SerializeField] protected LayerMask whatIsPlayerClone;

    [Space]
    public float playerLightAttackMoveRate = 1.0f;

    //Player check raycast
    //根据 playerCheck 的位置和水平朝向，投射一条射线来检测玩家是否在面前
    //射线的长度由 playerCheckDistance 决定
    [SerializeField] protected Transform playerCheck;

    [SerializeField] protected float playerCheckDistance;

    [Header("AirAhead info")]
    //AirHead raycast
    //向下方投射射线检测敌人前方是否有地面（可用于判断悬崖边缘）
    [SerializeField] protected float airAheadCheckDistance;

    public bool isAirAheaded;
    [SerializeField] protected Transform airAheadCheck;

    [Header("Battle info")]
    public bool isInAggro;

    public float aggroStateTimer;
    public float aggroDuration;
    public float aggroStateSpeedMultiplier;

    public bool canAttack;
    public bool isAttacking;

    public bool busyForAttackReturn;
    public float attackInterval;

    [Header("Stun info")]
    [SerializeField] private GameObject canCouterAttackImage;
    /// <summary>
    /// Set only by OpenCounterAttackWindow and cleared by CloseCounterAttackWindow; a successful
    /// counter in isPlayerCounterSuccessful consumes it.
    /// </summary>
    public bool canBeStunned;
    public float stunDuration;
    public float stunFrequency;

    public Vector2 stunPower;

    public bool busyForStunReturn;
    public float stunInterval;


    /// <summary>
    /// RemoveEnemy is called only from OnDestroy and SetEnemyNotExit, not on disable.
    /// </summary>
    protected virtual void OnEnable()
    {
        EnemyManager.instance.RegisterEnemy(this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected virtual void OnDestroy()
    {
        EnemyManager.instance.RemoveEnemy(this);
    }

    protected override void Awake()
    {
        base.Awake();
        // The as cast leaves enemyStats null when stats is not an EnemyStats, and
        // CounterAttackWindowController reads it.
        enemyStats = stats as EnemyStats;
        stateMachine = new EnemyStateMachine();

        // Sounds are assigned by position in the order GetComponentsInChildren returns them: 0 hit
        // player, 1 was hit, 2 regular attack, 3 dead, 4 miss. The prefab therefore needs at least
        // five AudioSources in that order, and each stored original pitch becomes the centre for
        // later random shifts.
        AudioSource[] audios = GetComponentsInChildren<AudioSource>();
        hitPlayerSound = audios[0];
        originalHitPlayerSoundPitch = hitPlayerSound.pitch;

        wasHitSound = audios[1];
        originalWasHitSoundPitch = wasHitSound.pitch;

        regularAttackSound = audios[2];
        orinigalRegularAttackSoundPitch = regularAttackSound.pitch;

        deadSound = audios[3];

        missSound = audios[4];
        originalMissSoundPitch = missSound.pitch;
    }

    protected override void Start()
    {
        base.Start();
        // Bosses keep the name set in the inspector, while other enemies take their runtime class
        // name.
        if (enemyType != EnemyType.Boss)
        {
            enemyName = GetType().Name;
        }

        // Replaces any inspector value with the "Player" layer; whatIsPlayerClone stays as
        // serialized.
        whatIsPlayer = LayerMask.GetMask("Player");
        player = PlayerManager.instance.player;
        canFlip = true;

        // Ending ailments also releases the time freeze.
        stats.onCancelAilments += () => FreezeTime(false);

        enemyLevel = GetComponentInChildren<EnemyLevel_UI>().gameObject;
        // Takes the second Image under the level UI and passes true so inactive images count,
        // because the marker is toggled with SetActive.
        canCouterAttackImage = enemyLevel.GetComponentsInChildren<UnityEngine.UI.Image>(true)[1].gameObject;
    }

    protected override void Update()
    {
        base.Update();

        // currentState must have been set through stateMachine.Initialize before the first frame,
        // or this dereferences null.
        stateMachine.currentState.Update();

        CounterAttackWindowController();
    }

    /// <summary>
    /// Does work only while the counter marker is shown: it closes the window once isAttacking goes
    /// false or the enemy dies, so the counter window never outlasts the attack.
    /// </summary>
    private void CounterAttackWindowController()
    {
        if (!canCouterAttackImage.activeSelf)
            return;

        if (!isAttacking)
            CloseCounterAttackWindow();

        if (enemyStats.isDead)
            CloseCounterAttackWindow();


    }

    protected override void FlipController()
    {
        base.FlipController();

        // Computed before the early returns so moveDirection stays current even when flipping is
        // blocked.
        moveDirection = GetMoveDirectionTowardPlayer();

        if (!canFlip)
            return;

        if (stats.isDead)
            return;

        if (stats.isFrozen)
            return;

        if (busyForStunReturn)
            return;

        // Flips are considered only in aggro and not mid-attack. Example: facingRight 1 with the
        // player to the left gives moveDirection -1, product -1, so a delayed flip starts.
        if (isInAggro && !isAttacking)
        {
            if (moveDirection * facingRight < 0)
            {
                if (flipDelayCoroutine == null && flipCoroutine == null)
                {
                    flipDelayCoroutine = StartCoroutine(FlipCoroutine());
                }
            }
            else if (flipDelayCoroutine != null && flipCoroutine == null)
            {
                // The player is back in front, or level with product 0, before the delay ran out,
                // so the delay is cancelled. Stopping the coroutine skips BusyFor's own reset,
                // which is why busyForFlipReturn is cleared here.
                busyForFlipReturn = false;
                StopCoroutine(flipDelayCoroutine);
                flipDelayCoroutine = null;
            }
        }

    }

    private IEnumerator FlipCoroutine()
    {
        // BusyFor ignores the 0f, waits flipInterval and then calls Flip; clearing the handle
        // afterwards lets FlipController schedule the next flip.
        yield return BusyFor(0f, "Flip");

        flipDelayCoroutine = null;

    }

    /// <summary>
    /// Returns the sign of the x offset to the player, and GetMoveDirectionFarawayPlayer returns
    /// its opposite. Both return 0 when the x positions are equal.
    /// </summary>
    public float GetMoveDirectionTowardPlayer()
    {
        float xDistance = player.transform.position.x - transform.position.x;

        if (xDistance > 0)
            return 1f;
        else if (xDistance < 0)
            return -1f;
        else
            return 0f;
    }

    public float GetMoveDirectionFarawayPlayer()
    {
        float xDistance = player.transform.position.x - transform.position.x;

        if (xDistance > 0)
            return -1f;
        else if (xDistance < 0)
            return 1f;
        else
            return 0f;
    }


    /// <summary>
    /// True when a downward ray of airAheadCheckDistance from airAheadCheck hits no collider on any
    /// layer, meaning there is no ground ahead.
    /// </summary>
    public virtual bool isAirAheadedDetected() => Physics2D.Raycast(airAheadCheck.position, Vector2.down, airAheadCheckDistance).collider == null;

    /// <summary>
    /// Reports no detection while player.isKilling; otherwise it casts in the facing direction
    /// against both the player and clone masks.
    /// </summary>
    public virtual bool isPlayerDetected()
    {
        if (player.isKilling)
            return false;

        return Physics2D.Raycast(playerCheck.position, facingRight > 0 ? Vector2.right : Vector2.left, playerCheckDistance, whatIsPlayer)
            || Physics2D.Raycast(playerCheck.position, facingRight > 0 ? Vector2.right : Vector2.left, playerCheckDistance, whatIsPlayerClone);
    }


    /// <summary>
    /// The ray starts attackCheckRadius behind attackCheck and runs 1.5 radii forward, covering
    /// from one radius behind to half a radius ahead. Example: radius 2, facing right, attackCheck
    /// at x 10 gives a ray from 8 to 11. OnDrawGizmos draws the same span in red.
    /// </summary>
    public virtual bool canAttackPlayer()
    {
        return Physics2D.Raycast(new Vector3(attackCheck.position.x - facingRight * attackCheckRadius, attackCheck.position.y),
            facingRight > 0 ? Vector2.right : Vector2.left, 1.5f * attackCheckRadius, whatIsPlayer) ||
            Physics2D.Raycast(new Vector3(attackCheck.position.x - facingRight * attackCheckRadius, attackCheck.position.y),
            facingRight > 0 ? Vector2.right : Vector2.left, 1.5f * attackCheckRadius, whatIsPlayerClone);
    }

    /// <summary>
    /// Only horizontal distance counts. With attackCheckRadius 2, the player is too close when
    /// within 1 unit of attackCheck on x, at any height.
    /// </summary>
    public virtual bool TooClose2Player()
    {
        if (Mathf.Abs(attackCheck.position.x - player.transform.position.x) > attackCheckRadius * 0.5f)
            return false;

        return true;
    }


    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        // Dead enemies ignore all damage, including the base handling.
        if (stats.isDead)
            return;

        base.AbstructControl(_damageType, _transform, _pastTransform);

        // knockBackDirection is updated only when a source transform is given; otherwise the
        // previous value stays.
        if (_transform != null)
        {
            CalculateDamageDirection(_transform);
        }

        switch (_damageType)
        {
            // Regular hits also trigger the player's weapon effect, with this enemy as the only
            // target.
            case DamageType.Regular:
                player.PlayerWeaponEffect("Enemy", new List<Enemy> { this });
                break;
            case DamageType.Past:
            case DamageType.SwordFly:
            case DamageType.Frozen:
            case DamageType.Thunder:
            case DamageType.Fired:
                break;
            default:
                return;
        }
    }


    public override void RegularDamage(Transform _transform)
    {
        base.RegularDamage(_transform);

        StartCoroutine(HitKnockBack(knockBackPower));

    }

    public override void PastDamage(Transform _playertransform, Transform _pastTransform)
    {
        base.PastDamage(_playertransform, _pastTransform);


        // The sword object must carry a SwordTime_Skill_Controller, whose facingRight decides the
        // sign. Example: a sword facing 1 at x 5 with the player at x 3 gives (3-5)*1 = -2, so
        // relativeStunDir is -1; a player at x 7 gives 1.
        SwordTime_Skill_Controller swordTime_Skill_Controller = _pastTransform.GetComponent<SwordTime_Skill_Controller>();
        //the player was behind the sword
        if ((_playertransform.position.x - _pastTransform.position.x) * swordTime_Skill_Controller.facingRight < 0)
        {
            relativeStunDir = -1;
        }
        else
            relativeStunDir = 1;
    }

    public override void SwordFlyDamage(Transform _transform)
    {
        base.SwordFlyDamage(_transform);

        // Velocity is zeroed first so the knockback is not added to existing motion; its vertical
        // part is scaled to 0.75.
        rb.velocity = new Vector2(0, 0);

        StartCoroutine(HitKnockBack(knockBackPower * new Vector2(1.0f, 0.75f)));
    }

    public override void FrozenDamage()
    {
        base.FrozenDamage();
    }

    public override void ThunderDamage(Transform _transform)
    {
        base.ThunderDamage(_transform);

        // Thunder knocks back at 0.75 of the usual power.
        StartCoroutine(HitKnockBack(knockBackPower * 0.75f));
    }

    public override void FiredDamage(Transform _transform)
    {
        base.FiredDamage(_transform);
    }

    /// <summary>
    /// Pushes away from the source: a source left of the enemy gives 1, and one at the same x or to
    /// the right gives -1.
    /// </summary>
    private void CalculateDamageDirection(Transform _transform)
    {
        if (_transform.position.x < transform.position.x)
            knockBackDirection = 1;
        else
            knockBackDirection = -1;
    }

    /// <summary>
    /// _seconds is not used. Each known event sets its busy flag, waits the matching interval
    /// field, then clears the flag. If the coroutine is stopped during the wait, the flag stays set
    /// until something else resets it. Unknown names only log.
    /// </summary>
    public override IEnumerator BusyFor(float _seconds, string _eventName)
    {
        if (_eventName == "Stun")
        {
            busyForStunReturn = true;
            yield return new WaitForSeconds(stunInterval);
            busyForStunReturn = false;
        }
        else if (_eventName == "Attack")
        {
            busyForAttackReturn = true;
            yield return new WaitForSeconds(attackInterval);

            busyForAttackReturn = false;
        }
        else if (_eventName == "Flip")
        {
            busyForFlipReturn = true;
            yield return new WaitForSeconds(flipInterval);

            //多态调用
            Flip();

            busyForFlipReturn = false;
        }
        else
        {
            Debug.Log("_eventName Invalid");
            yield break;
        }

    }

    /// <summary>
    /// Destruction comes 0.25 s after the base fade finishes; OnDestroy then removes the enemy from
    /// EnemyManager.
    /// </summary>
    public override IEnumerator FadeOut()
    {
        yield return base.FadeOut();

        Destroy(gameObject, 0.25f);

    }


    /// <summary>
    /// Interpolates from the rotation captured at the start, then snaps to the exact target.
    /// Afterwards facingRight is negated and flipCoroutine cleared so FlipController can schedule
    /// again. A duration of 0 skips the loop and snaps at once.
    /// </summary>
    protected IEnumerator SmoothRotate(Quaternion targetRotation, float duration)
    {
        Quaternion startRotation = transform.rotation;
        float timeElapsed = 0.0f;

        while (timeElapsed < duration)
        {
            transform.rotation = Quaternion.Lerp(startRotation, targetRotation, timeElapsed / duration);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        transform.rotation = targetRotation; // 确保最后角度准确
        facingRight *= -1; //反转朝向

        flipCoroutine = null;
    }


    /// <summary>
    /// Makes the enemy counterable and shows the marker; CounterAttackWindowController closes it
    /// again when the attack ends.
    /// </summary>
    public virtual void OpenCounterAttackWindow()
    {
        canBeStunned = true;
        canCouterAttackImage.SetActive(true);
    }

    public virtual void CloseCounterAttackWindow()
    {
        if (canCouterAttackImage != null)
        {
            canBeStunned = false;
            canCouterAttackImage?.SetActive(false);
        }
    }


    /// <summary>
    /// A successful counter closes the window, so one opening allows at most one success.
    /// </summary>
    public virtual bool isPlayerCounterSuccessful()
    {


        if (canBeStunned)
        {
            CloseCounterAttackWindow();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null when no crystal prefab is set; otherwise the new crystal is set up at
    /// pastCrystalGenerateTransform and returned.
    /// </summary>
    public virtual GameObject CreatePastState(bool _swordTimeBoosted, float _facingRight, Enemy _enemy, float _pastStateDuration)
    {
        if (pastCrystalPrefab != null)
        {
            GameObject go = Instantiate(pastCrystalPrefab);
            var goScript = go.GetComponent<SwordTime_Skill_Controller>();

            goScript.SetupPastState(pastCrystalGenerateTransform, _swordTimeBoosted, _facingRight, _enemy, _pastStateDuration);

            return go;
        }

        return null;
    }

    /// <summary>
    /// Animation events call this, and the current state decides what the trigger means.
    /// </summary>
    public void AnimationFinishTrigger() => stateMachine.currentState.AnimationFinishTrigger();

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.DrawLine(airAheadCheck.position, new Vector3(airAheadCheck.position.x, airAheadCheck.position.y - airAheadCheckDistance));

        Gizmos.color = Color.white;
        Gizmos.DrawLine(playerCheck.position, new Vector3(playerCheck.position.x + facingRight * playerCheckDistance, playerCheck.position.y));

        Gizmos.color = Color.red;
        Gizmos.DrawLine(new Vector3(attackCheck.position.x - facingRight * attackCheckRadius, attackCheck.position.y), new Vector3(attackCheck.position.x + facingRight * 0.5f * attackCheckRadius, attackCheck.position.y));
    }

    /// <summary>
    /// On death, ailments are cleared, the boss health bar is hidden if assigned, and swords stuck
    /// in the enemy drop.
    /// </summary>
    public override void Death()
    {
        base.Death();
        stats.RemoveAllAilments();

        if (bossHealthBar != null)
        {
            bossHealthBar.SetActive(false);
        }

        ThingsFallDown();
    }

    public override void Revive()
    {
        base.Revive();

    }

    /// <summary>
    /// Expects a child named SwordParent whose children each carry a SwordThrow_Skill_Controller.
    /// </summary>
    public void ThingsFallDown()
    {
        foreach (Transform t in gameObject.transform.Find("SwordParent"))
        {
            if (t != null)
            {
                t.GetComponent<SwordThrow_Skill_Controller>().SwordFallDown();
            }
        }
    }

    public void PlayHitPlayerSound()
    {
        // Pitch is recomputed from the stored original each time, so the random ±0.1 shift never
        // builds up across plays.
        hitPlayerSound.pitch = originalHitPlayerSoundPitch + UnityEngine.Random.Range(-0.1f, 0.1f);
        hitPlayerSound.Play();
    }

    public AudioSource GetWasHitSound()
    {
        wasHitSound.pitch = originalWasHitSoundPitch + UnityEngine.Random.Range(-0.1f, 0.1f);
        return wasHitSound;
    }

    public AudioSource GetWasMissedSound()
    {
        missSound.pitch = originalMissSoundPitch + UnityEngine.Random.Range(-0.1f, 0.1f);
        return missSound;
    }

    /// <summary>
    /// Restarts the source if it is already playing, with a pitch within ±0.1 of _pitch.
    /// </summary>
    public void PlaySFX(AudioSource _source, float _pitch)
    {
        if (_source.isPlaying)
            _source.Stop();

        _source.pitch = _pitch + UnityEngine.Random.Range(-0.1f, 0.1f);
        _source.Play();
    }


    /// <summary>
    /// The Player tag lookup only gates the call; the colliders come from the cached player.
    /// </summary>
    protected void IgnorePlayerCollision()
    {
        if (GameObject.FindGameObjectWithTag("Player") != null)
            Physics2D.IgnoreCollision(capsuleCollider, player.capsuleCollider);
    }


    /// <summary>
    /// Each call restarts the aggro timer at its full duration.
    /// </summary>
    public virtual void SetEnemyIntoAggro()
    {
        isInAggro = true;
        aggroStateTimer = aggroDuration;
    }

    /// <summary>
    /// Removes the enemy from EnemyManager at once, since Unity destroys the object only at the end
    /// of the frame; OnDestroy then calls RemoveEnemy as well.
    /// </summary>
    public void SetEnemyNotExit()
    {
        Destroy(gameObject);

        EnemyManager.instance.RemoveEnemy(this);
    }

    /// <summary>
    /// Inspector context-menu action that overwrites enemyId with a fresh GUID string.
    /// </summary>
    [ContextMenu("Generate Enemy Id")]
    private void GenerateEnemyId()
    {
        enemyId = System.Guid.NewGuid().ToString();
    }
}
