/*
 * Drives the Tressis boss, which fights alongside Theresa. Awake builds every state object and
 * subscribes to Theresa's death event. Start selects idle, primes the skill timers and copies each
 * sound's starting pitch. Every frame, Update runs the flip check and counts down the two skill
 * cooldowns that the ground states read. Hits, counters, death and revive steer the state machine;
 * the revive path ends in the second-phase skill state. A distance-based damage reduction, stored
 * in currentReduction, is shared with Theresa, so it must be removed with the same value before a
 * new one is added.
 */
using System;
using UnityEngine;

public class Tressis : Enemy
{
    [Header("Skill Sound Effects")]
    public AudioSource skillOnePreparingSound;
    /// <summary>
    /// Overwritten in Start with the source's own pitch, so any value entered in the inspector is
    /// replaced.
    /// </summary>
    public float skillOnePreparingSoundPitch;

    public AudioSource skillOneWaitSound;
    public float skillOneWaitSoundPitch;

    public AudioSource skillOneReleaseSound;
    public float skillOneReleaseSoundPitch;

    public AudioSource skillTwoSound;
    public float skillTwoSoundPitch;

    [Header("Skill Two Sound Effects")]
    public AudioSource flowerHitPlayerSound;
    public float flowerHitPlayerSoundPitch;

    public AudioSource hitTheresaSound;
    public float hitTheresaSoundPitch;

    // Variables
    #region
    // C1 State
    public C1_TressisIdleState c1_IdleState {  get; private set; }
    public C1_TressisMoveState c1_MoveState {  get; private set; }
    public C1_TressisAttackState c1_AttackState {  get; private set; }
    public C1_TressisSkillOneState c1_SkillOneState {  get; private set; }
    public C1_TressisSkillTwoState c1_SkillTwoState {  get; private set; }
    public C1_TressisStunState c1_StunState { get; private set; }
    public C1_TressisReviveState c1_ReviveState {  get; private set; }

    // C 2 State
    public C2_TressisSkillState c2_SkillState { get; private set; }
    public C2_TressisDeadState c2_DeadState { get; private set; }

    [Header("Theresa info")]
    public Theresa theresa;

    [Space]
    [Header("Distance info")]
    public float distanceOne;
    public float distanceTwo;
    public float distanceThree;

    [Space]
    [Header("Taken Damage Reduction info")]
    public int reductionOne;
    public int reductionTwo;
    public int reductionThree;
    public int reductionFour;

    [Space]
    public int currentReduction;

    [Header("Hit FX")]
    public GameObject tressisHit;

    // C1 Skill One infomation
    [Space]
    [Header("Skill One info")]
    public bool skillOneReady;
    public float skillOneCooldown;
    /// <summary>
    /// Counts down only while skillOneReady is false; Start sets it to the full cooldown.
    /// </summary>
    [NonSerialized] public float skillOneTimer;

    [Space]
    public GameObject swordPrefab;
    public DamageKind skillOneDamageKind;
    public float skillOneRate;

    // C1 Skill Two infomation
    [Space]
    [Header("Skill Two info")]
    public bool skillTwoReady;
    public float skillTwoCooldown;
    /// <summary>
    /// Start gives this timer 1.25 seconds instead of the cooldown, so skill two becomes ready soon
    /// after the fight begins.
    /// </summary>
    [NonSerialized] public float skillTwoTimer;

    [Space]
    public GameObject flowerPrefab;
    public DamageKind skillTwoDamageKind;
    public float skillTwoRate;
    public float recoveryRate;

    [Space]
    public Transform flowerGenerateTransform;

    [Header("Stun Effect info")]
    private Coroutine stunEffectCoroutine;
    #endregion

    [Header("Second State info")]
    [NonSerialized] public bool enterSecondState;

    // Delegate
    public Action onSkillOneTrigger;
    public Action onTressisDead;

    #region Unity Event Functions
    protected override void Awake()
    {
        base.Awake();

        // Each state gets this boss twice: once as its Enemy base and once as a Tressis for the
        // boss-specific fields.
        c1_IdleState = new C1_TressisIdleState(this, stateMachine, "C1_Idle", this);
        c1_MoveState = new C1_TressisMoveState(this, stateMachine, "C1_Move", this);
        c1_AttackState = new C1_TressisAttackState(this, stateMachine, "C1_Attack", this);
        c1_SkillOneState = new C1_TressisSkillOneState(this, stateMachine, "C1_SkillOne", this);
        c1_SkillTwoState = new C1_TressisSkillTwoState(this, stateMachine, "C1_SkillTwo", this);
        c1_StunState = new C1_TressisStunState(this, stateMachine, "C1_Stun", this);
        c1_ReviveState = new C1_TressisReviveState(this, stateMachine, "C1_Revive", this);

        c2_SkillState = new C2_TressisSkillState(this, stateMachine, "C2_Skill", this);
        c2_DeadState = new C2_TressisDeadState(this, stateMachine, "C2_Dead", this);

        // A Theresa must be in the scene: the subscription below uses the result without a null
        // check.
        theresa = FindFirstObjectByType<Theresa>();
        theresa.onTheresaDead += OnTheresaDead;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // OnTheresaDead clears the reference, so after her death there is nothing left to
        // unsubscribe.
        if (theresa != null)
        {
            theresa.onTheresaDead -= OnTheresaDead;
        }
    }

    protected override void Start()
    {
        base.Start();
        // Sets the number of remaining revives to one.
        enemyStats.restReviveTimes = 1;
        enemyType = EnemyType.Boss;

        stateMachine.Initialize(c1_IdleState);

        // Initialize skill one variables
        skillOneTimer = skillOneCooldown;

        // Initialize skill two variables
        skillTwoTimer = 1.25f;

        // AudioSource Settings
        skillOnePreparingSoundPitch = skillOnePreparingSound.pitch;
        skillOneWaitSoundPitch = skillOneWaitSound.pitch;
        skillOneReleaseSoundPitch = skillOneReleaseSound.pitch;
        skillTwoSoundPitch = skillTwoSound.pitch;
        flowerHitPlayerSoundPitch = flowerHitPlayerSound.pitch;
        hitTheresaSoundPitch = hitTheresaSound.pitch;

    }

    protected override void Update()
    {
        base.Update();

        FlipController();

        SkillOneController();
        SkillTwoController();
    }
    #endregion

    #region Controller Methods
    /// <summary>
    /// While skill one is ready the timer is frozen at the cooldown it was reset to. It starts
    /// counting only after the skill state's Exit clears the ready flag. Example: with a cooldown
    /// of 8, the skill is ready again about 8 seconds after it ends; the frame that reaches zero or
    /// below sets the flag on the next check.
    /// </summary>
    private void SkillOneController()
    {
        if (skillOneReady)
            return;

        if (skillOneTimer > 0)
        {
            skillOneTimer -= Time.deltaTime;
        }
        else
        {
            skillOneReady = true;
            skillOneTimer = skillOneCooldown;
        }
    }

    /// <summary>
    /// Works like SkillOneController, with skillTwoReady cleared by the skill-two state's Exit.
    /// </summary>
    private void SkillTwoController()
    {
        if (skillTwoReady)
            return;

        if (skillTwoTimer > 0)
        {
            skillTwoTimer -= Time.deltaTime;
        }
        else
        {
            skillTwoReady = true;
            skillTwoTimer = skillTwoCooldown;
        }
    }

    protected override void FlipController()
    {
        base.FlipController();

        // Patrol turning: outside aggro, on the ground, the boss turns at a ledge, a wall or a
        // step.
        if (isGrounded && !isInAggro)
        {
            if (isAirAheaded || isWalled || isSteppedX)
                Flip();
        }
    }
    #endregion

    #region Damaged Methods

    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        // The counter window closes on every hit, even when the boss is already dead.
        CloseCounterAttackWindow();

        if (stats.isDead)
            return;

        base.AbstructControl(_damageType, _transform, _pastTransform);

        // Damage types with no case here still pass through the base call and still trigger aggro
        // below.
        switch (_damageType)
        {
            case DamageType.Regular:
                RegularDamage(_transform);
                break;
            case DamageType.Past:
                PastDamage(_transform, _pastTransform);
                break;
            case DamageType.SwordFly:
                SwordFlyDamage(_transform);
                break;
            case DamageType.Frozen:
                FrozenDamage();
                break;
            case DamageType.Thunder:
                ThunderDamage(_transform);
                break;
            case DamageType.Fired:
                FiredDamage(_transform);
                break;
        }

        // Any hit that reaches this point puts both Tressis and Theresa into aggro.
        SetEnemyIntoAggro();
    }

    /// <summary>
    /// Returns true on a successful counter even when the boss is dead. The stun and defense change
    /// apply only to a living boss.
    /// </summary>
    public override bool isPlayerCounterSuccessful()
    {
        if (base.isPlayerCounterSuccessful())
        {
            if (!stats.isDead)
            {
                // Get stunned state
                stateMachine.ChangeState(c1_StunState);

                // Defense reduction logic
                GetStunnedDefenseDecrease();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Restarts instead of stacking: a counter during an active stun stops the previous coroutine
    /// before starting a new one. Only the newest handle is kept in stunEffectCoroutine, with a 0.5
    /// multiplier on defense lasting stunDuration.
    /// </summary>
    private void GetStunnedDefenseDecrease()
    {
        if (stunEffectCoroutine != null)
        {
            enemyStats.StopMultiplyBuffCoroutine(stunEffectCoroutine, 0.5f, enemyStats.defense);
        }

        stunEffectCoroutine = enemyStats.IncreaseStatByMultiplier(0.5f, stunDuration, enemyStats.defense);
    }

    public override void Death()
    {
        base.Death();

        // Locks facing for the death sequence; C2_TressisSkillState re-enables it only briefly.
        canFlip = false;

        if (theresa != null)
        {
            // Theresa gets the fourth cooldown tier, the same one used when the bosses stand
            // farthest apart.
            theresa.currentSkillTwoCooldownSpeed = theresa.skillTwoSpeedupFour;

            // Only Theresa's shared modifiers are removed here; Tressis's own stay until
            // OnTheresaDead or the next TheresaGetFlower.
            theresa.enemyStats.physicalDamageReduction.RemoveModifier(currentReduction);
            theresa.enemyStats.magicalDamageReduction.RemoveModifier(currentReduction);
        }

        onTressisDead?.Invoke();

        stateMachine.ChangeState(c2_DeadState);
    }

    public override void Revive()
    {
        base.Revive();

        // Ignore player collision
        IgnorePlayerCollision();

        stats.invincibleState = true;

        // Deals damage equal to Theresa's full max health.
        if (theresa != null)
            theresa.enemyStats.TakeDamge(theresa.enemyStats.maxHealth.GetValue());

        stateMachine.ChangeState(c1_ReviveState);
    }

    public override void Flip()
    {
        if (!canFlip)
            return;

        // The event fires even when a rotation is already running and no new one starts.
        onFLipped?.Invoke();

        // Turns 180 degrees about the y axis from the current angle, over 0.225 seconds.
        Quaternion endRotation = Quaternion.Euler(0, transform.eulerAngles.y + 180, 0);

        if (flipCoroutine == null)
            flipCoroutine = StartCoroutine(SmoothRotate(endRotation, 0.225f));
    }
    #endregion

    #region Theresa Faith = Damage, Defense
    /// <summary>
    /// Both bosses receive a damage reduction chosen by their distance apart, and Theresa's
    /// skill-two cooldown speed is set to match. Example: with thresholds 3, 6 and 9 and a distance
    /// of 5, the first test fails and the second passes, giving reductionTwo and
    /// skillTwoSpeedupTwo. Distances of 9 or more fall through to the fourth tier.
    /// </summary>
    public void TheresaGetFlower()
    {
        if (theresa == null) 
            return;

        float distance = Vector2.Distance(this.transform.position, theresa.transform.position);

        // Remove ALl effects
        enemyStats.physicalDamageReduction.RemoveModifier(currentReduction);
        enemyStats.magicalDamageReduction.RemoveModifier(currentReduction);
        
        theresa.enemyStats.physicalDamageReduction.RemoveModifier(currentReduction);
        theresa.enemyStats.magicalDamageReduction.RemoveModifier(currentReduction);

        // Calculate taken damage reduction
        if (distance < distanceOne)
        {
            currentReduction = reductionOne;
            theresa.currentSkillTwoCooldownSpeed = theresa.skillTwoSpeedupOne;
        }
        else if (distance < distanceTwo)
        {
            currentReduction = reductionTwo;
            theresa.currentSkillTwoCooldownSpeed = theresa.skillTwoSpeedupTwo;
        }
        else if (distance < distanceThree)
        {
            currentReduction = reductionThree;
            theresa.currentSkillTwoCooldownSpeed = theresa.skillTwoSpeedupThree;
        }
        else
        {
            currentReduction = reductionFour;
            theresa.currentSkillTwoCooldownSpeed = theresa.skillTwoSpeedupFour;
        }

        // Set all buffs
        enemyStats.physicalDamageReduction.AddModifier(currentReduction);
        enemyStats.magicalDamageReduction.AddModifier(currentReduction);

        theresa.enemyStats.physicalDamageReduction.AddModifier(currentReduction);
        theresa.enemyStats.magicalDamageReduction.AddModifier(currentReduction);
    }
    #endregion

    #region Check if facing enemy
    /// <summary>
    /// A positive product means Theresa lies behind the facing direction. Example: facingRight 1,
    /// Tressis at x = 5, Theresa at x = 2 gives 3 × 1 = 3 &gt; 0, so the boss flips. Theresa must
    /// not be null here.
    /// </summary>
    public void SetTowardTheresa()
    {
        if ((this.transform.position.x - theresa.transform.position.x) * facingRight > 0)
        {
            // Stops every coroutine on this component, including any rotation in flight, before
            // flipping.
            StopAllCoroutines();
            Flip();
        }
    }
    #endregion

    public override void SetEnemyIntoAggro()
    {
        base.SetEnemyIntoAggro();

        if (theresa != null)
        {
            theresa.isInAggro = true;
            // Restarting Theresa's aggro timer at full duration keeps the two bosses' aggro in
            // step.
            theresa.aggroStateTimer = theresa.aggroDuration;
        }
    }

    /// <summary>
    /// Setting the flag first halts the first-phase decision logic in the ground states.
    /// </summary>
    public void EnterSecondPhase()
    {
        enterSecondState = true;

        stats.maxHealth.AddMultiplier(1.5f);
        stats.defense.AddMultiplier(1.5f);

        // Health is zeroed and then raised by the new maximum, so the boss ends at full health for
        // the raised maximum. Example: if the multiplier takes a max of 1000 to 1500, health ends
        // at 1500.
        stats.currentHealth = 0;

        stats.IncreaseHealthBy(stats.maxHealth.GetValue());
    }

    private void OnTheresaDead()
    {
        // Clearing the reference makes the null checks in Death, Revive, SetEnemyIntoAggro and
        // TheresaGetFlower skip her. Theresa's own modifiers are not touched here.
        theresa = null;
        enemyStats.physicalDamageReduction.RemoveModifier(currentReduction);
        enemyStats.magicalDamageReduction.RemoveModifier(currentReduction);
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }
}
