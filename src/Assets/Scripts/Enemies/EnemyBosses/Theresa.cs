using System;
using UnityEngine;


public class Theresa : Enemy
{
    [Header("Skill Two Speed up info")]
    public float skillTwoSpeedupOne = 5f;
    public float skillTwoSpeedupTwo = 3f;
    public float skillTwoSpeedupThree = 1.5f;
    public float skillTwoSpeedupFour = 1f;

    [Space]
    public float inheritRate = 0.5f;

    [Header("Skill Sound Effects")]
    public AudioSource skillOneSound;
    /// <summary>
    /// Filled in Start from the AudioSource's own pitch, so the pitch it starts with is kept here.
    /// </summary>
    public float skillOneSoundPitch;
    public AudioSource skillTwoSound;
    public float skillTwoSoundPitch;

    // Variables
    #region
    // C1 State
    public C1_TheresaIdleState c1_IdleState {  get; private set; }
    public C1_TheresaSkillOneState c1_SkillOneState {  get; private set; }
    public C1_TheresaSkillTwoState c1_SkillTwoState {  get; private set; }
    public C1_TheresaReviveState c1_ReviveState {  get; private set; }

    // C 2 State
    public C2_TheresaSkillState c2_SkillState { get; private set; }
    public C2_TheresaDeadState c2_DeadState { get; private set; }

    [Header("Tressis info")]
    public Tressis tressis;

    [Header("Hit FX")]
    public GameObject theresaHit;

    // C1 Skill One infomation
    [Space]
    [Header("C1 Skill One info")]
    public bool skillOneReady;
    public float skillOneCooldown;
    /// <summary>
    /// Counts down in seconds to zero; it is reset to skillOneCooldown at the moment skill one
    /// becomes ready.
    /// </summary>
    [NonSerialized] public float skillOneTimer;

    [Space]
    public GameObject shadePrefab;
    public Transform shadeGenerateTrasformParent;
    public Transform[] shadeGenerateTrasform;
    /// <summary>
    /// Matched by index with shadeGenerateTrasform; skill one only counts down while at least one
    /// entry is false, and an empty array means skill one never becomes ready.
    /// </summary>
    public bool[] shadeGenerateTansformUsed;

    // C1 Skill Two infomation
    [Space]
    [Header("C1 Skill Two info")]
    public bool skillTwoReady;
    public float skillTwoCooldown;
    [NonSerialized] public float skillTwoTimer;

    [Space]
    public GameObject theresaMagicPrefab;
    public DamageKind skillTwoDamageKind;

    [Space]
    public float skillTwoBaseRate;
    /// <summary>
    /// Multiplies the speed of the skill two countdown, e.g. with skillTwoCooldown 6 and speed 1.5
    /// the timer runs out after about 4 seconds instead of 6.
    /// </summary>
    public float currentSkillTwoCooldownSpeed;

    [NonSerialized]
    public int currentImprovedTimes;
    public int maxImprovedTimes;
    public float onceSkillTwoIncreasedRate;

    // C2 information
    [Header("Second State info")]
    [NonSerialized] public bool enterSecondState;
    public GameObject civilizationPrefab;
    public Civilization civilization;
    #endregion

    // Delegate
    public Action onTheresaRevive;
    public Action onTheresaDead;

    #region Unity Event Functions

    /// <summary>
    /// Subscribes the shade-parent flip to onFLipped, and OnDisable removes it, so disabling and
    /// re-enabling does not add the handler twice.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        onFLipped += FlipShadeGenerateParent;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        onFLipped -= FlipShadeGenerateParent;
    }

    protected override void Awake()
    {
        base.Awake();

        // The states are built in Awake so they exist before Start hands c1_IdleState to the state
        // machine.
        c1_IdleState = new C1_TheresaIdleState(this, stateMachine, "C1_Idle", this);
        c1_SkillOneState = new C1_TheresaSkillOneState(this, stateMachine, "C1_SkillOne", this);
        c1_SkillTwoState = new C1_TheresaSkillTwoState(this, stateMachine, "C1_SkillTwo", this);
        c1_ReviveState = new C1_TheresaReviveState(this, stateMachine, "C1_Revive", this);

        c2_SkillState = new C2_TheresaSkillState(this, stateMachine, "C2_Skill", this);
        c2_DeadState = new C2_TheresaDeadState(this, stateMachine, "C2_Dead", this);

        // Replaces any Tressis set in the inspector with the first one found in the scene.
        tressis = FindFirstObjectByType<Tressis>();
    }

    protected override void Start()
    {
        base.Start();

        enemyStats.restReviveTimes = 1;
        enemyType = EnemyType.Boss;

        stateMachine.Initialize(c1_IdleState);

        // Initialize skill one variables
        skillOneTimer = skillOneCooldown;

        // Initialize skill two variables
        skillTwoTimer = skillTwoCooldown;

        // Player ignore collision check
        IgnorePlayerCollision();

        currentSkillTwoCooldownSpeed = skillTwoSpeedupFour;

        // AudioSource Settings
        skillOneSoundPitch = skillOneSound.pitch;
        skillTwoSoundPitch = skillTwoSound.pitch;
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
    private void SkillOneController()
    {
        // Any free slot is enough, e.g. [true, false, true] gives true.
        bool canUseSkillOne = false;

        for (int i = 0; i < shadeGenerateTansformUsed.Length; i++)
        {
            if (!shadeGenerateTansformUsed[i])
            {
                canUseSkillOne = true;
            }
        }

        if (!canUseSkillOne) return;
        

        // Once ready, the timer is frozen until skillOneReady is set back to false.
        if (skillOneReady) 
            return;

        if (skillOneTimer > 0)
        {
            skillOneTimer-=  Time.deltaTime;
        }
        else
        {
            skillOneReady = true;
            // The timer is refilled when the flag is raised, so the next countdown starts from a
            // full cooldown once the flag is cleared.
            skillOneTimer = skillOneCooldown;
        }
    }

    private void SkillTwoController()
    {
        if (skillTwoReady)
            return;

        if (skillTwoTimer > 0)
        {
            // Scaled by currentSkillTwoCooldownSpeed, which Start sets to skillTwoSpeedupFour.
            skillTwoTimer -= (Time.deltaTime * currentSkillTwoCooldownSpeed);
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
    }
    #endregion

    #region Damaged Methods

    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        // The counter-attack window is closed before the death check, so hits on a dead Theresa
        // still close it.
        CloseCounterAttackWindow();

        if (stats.isDead)
            return;

        base.AbstructControl(_damageType, _transform, _pastTransform);

        // Damage types not listed get no reaction here, but they still reach SetEnemyIntoAggro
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

        SetEnemyIntoAggro();
    }

    public override void Death()
    {
        base.Death();

        canFlip = false;

        // Subscribers run before the switch to c2_DeadState, while the previous state is still
        // current.
        onTheresaDead?.Invoke();

        stateMachine.ChangeState(c2_DeadState);
    }

    public override void Revive()
    {
        base.Revive();

        onTheresaRevive?.Invoke();

        // She is made invincible, and then Tressis takes damage equal to its own max health before
        // the revive state starts.
        stats.invincibleState = true;

        tressis.enemyStats.TakeDamge(tressis.enemyStats.maxHealth.GetValue());

        stateMachine.ChangeState(c1_ReviveState);

    }

    public override void Flip()
    {
        if (!canFlip)
            return;

        onFLipped?.Invoke();

        // The target is half a turn from the current yaw, e.g. 0 becomes 180 and 180 becomes 360.
        Quaternion endRotation = Quaternion.Euler(0, transform.eulerAngles.y + 180, 0);

        // A new rotation only starts when no coroutine is stored in flipCoroutine; onFLipped has
        // already fired either way.
        if (flipCoroutine == null)
            flipCoroutine = StartCoroutine(SmoothRotate(endRotation, 0.225f));
    }

    #endregion

    #region Check if facing enemy
    public void SetTowardTressis()
    {
        // A positive product means Tressis is behind her, e.g. her x 5, Tressis x 2 and
        // facingRight 1 give 3, so she turns around.
        if ((this.transform.position.x - tressis.transform.position.x) * facingRight > 0)
        {
            StopAllCoroutines();
            Flip();
        }
    }
    #endregion

    public override void SetEnemyIntoAggro()
    {
        base.SetEnemyIntoAggro();

        if (tressis != null)
        {
            tressis.isInAggro = true;
            // Each hit on Theresa also sets Tressis's aggro timer back to its full duration.
            tressis.aggroStateTimer = tressis.aggroDuration;
        }
    }

    public void FlipShadeGenerateParent()
    {
        // The spawn-point parent turns with her, so the shade positions are mirrored to her new
        // facing.
        shadeGenerateTrasformParent.Rotate(0, 180, 0);
    }

    public void EnterSecondPhase()
    {
        enterSecondState = true;

        stats.damage.AddMultiplier(1.5f);
        stats.maxHealth.AddMultiplier(1.5f);
        stats.magicResistance.AddMultiplier(1.5f);

        // Health is set to zero and then raised by the new max health, e.g. if the multiplier
        // takes max health from 1000 to 1500, she begins the second phase with 1500.
        stats.currentHealth = 0;

        stats.IncreaseHealthBy(stats.maxHealth.GetValue());
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }
}
