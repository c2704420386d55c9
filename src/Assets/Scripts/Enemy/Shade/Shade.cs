/*
 * Runs an elite enemy tied to two bosses, Tressis and Theresa. SetupShade copies another enemy's
 * stats, scaled by a rate, and stores both boss references. Start then subscribes to Tressis's
 * skill-one event and Theresa's revive event, which ChangIntoAttackState and OnTheresaRevive
 * handle, and OnDisable removes both handlers. Incoming hits are routed by damage type, and death
 * switches the state machine to deadState.
 */
using System;
using UnityEngine;

public class Shade : Enemy
{
    /// <summary>
    /// Start overwrites each pitch field with its AudioSource's pitch at that moment.
    /// </summary>
    public AudioSource skillOnePreparingSound;
    public float skillOnePreparingSoundPitch;
    public AudioSource skillOneWaitSound;
    public float skillOneWaitSoundPitch;
    public AudioSource skillOneReleaseSound;
    public float skillOneReleaseSoundPitch;

    #region Self
    // Shade 转换形态
    [Header("Transform info")]
    public int transformIndex;
    #endregion

    #region Boss
    // 相关 Boss
    [Header("Tressis info")]
    public Tressis tressis;

    // 相关 Boss
    [Header("Theresa info")]
    public Theresa theresa;
    #endregion

    #region Hit
    // 受击特效
    [Header("Hit FX")]
    public GameObject tressisHit;
    #endregion

    #region Skill One

    // 黑色剑群
    [Header("Skill One info")]
    public GameObject swordPrefab;

    // 剑的伤害类型
    public DamageKind skillOneDamageKind;

    // 倍率
    public float skillOneRate;
    #endregion

    #region States
    public ShadeStartState startState { get; private set; }
    public ShadeIdleState idleState { get; private set; }
    public ShadeSkillOneState skillOneState { get; private set; }
    public ShadeDeadState deadState { get; private set; }

    #endregion

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        this.tressis.onSkillOneTrigger -= ChangIntoAttackState;
        this.theresa.onTheresaRevive -= OnTheresaRevive;
    }

    #region Physical Logic
    protected override void Awake()
    {
        base.Awake();

        startState = new ShadeStartState(this, stateMachine, "Start", this);
        idleState = new ShadeIdleState(this, stateMachine, "Idle", this);
        skillOneState = new ShadeSkillOneState(this, stateMachine, "SkillOne", this);
        deadState = new ShadeDeadState(this, stateMachine, "Dead", this);
    }

    protected override void Start()
    {
        base.Start();

        // Start dereferences tressis and theresa, so both must already be set, through SetupShade
        // or the inspector, before Start runs; OnDisable removes these same handlers.
        this.tressis.onSkillOneTrigger += ChangIntoAttackState;
        this.theresa.onTheresaRevive += OnTheresaRevive;

        enemyType = EnemyType.Elite;

        // Every Shade begins in startState, and while it is there ChangIntoAttackState ignores
        // skill-one triggers.
        stateMachine.Initialize(startState);

        IgnorePlayerCollision();

        skillOnePreparingSoundPitch = skillOnePreparingSound.pitch;
        skillOneWaitSoundPitch = skillOneWaitSound.pitch;
        skillOneReleaseSoundPitch = skillOneReleaseSound.pitch;
    }

    protected override void Update()
    {
        base.Update();

        FlipController();
    }

    protected override void FlipController()
    {
        base.FlipController();
    }
    #endregion


    /// <summary>
    /// Multiplies another EnemyStats by _rate and rounds up, e.g. damage 37 × 0.5 = 18.5 becomes
    /// 19, so any positive stat with a positive rate stays at least 1. Crit and damage-reduction
    /// values are fixed instead of scaled.
    /// </summary>
    public void SetupShade(EnemyStats _stats, float _rate, Tressis _tressis, Theresa _theresa, int _transformIndex)
    {
        #region Stats

        int value = 0;

        value = (int)Math.Ceiling(_stats.damage.GetValue() * _rate);
        this.stats.damage.SetDefaultValue(value);

        value = (int)Math.Ceiling(_stats.maxHealth.GetValue() * _rate);
        this.stats.maxHealth.SetDefaultValue(value);

        value = (int)Math.Ceiling(_stats.defense.GetValue() * _rate);
        this.stats.defense.SetDefaultValue(value);

        value = (int)Math.Ceiling(_stats.magicResistance.GetValue() * _rate);
        this.stats.magicResistance.SetDefaultValue(value);

        this.stats.criticalChance.SetDefaultValue(20);
        this.stats.criticalPower.SetDefaultValue(50);

        this.stats.physicalDamageReduction.SetDefaultValue(20);
        this.stats.magicalDamageReduction.SetDefaultValue(20);

        // Current health is filled to the new maximum, so the enemy starts at full health.
        this.stats.currentHealth = this.stats.maxHealth.GetValue();
        #endregion

        #region Skill One
        this.tressis = _tressis;

        this.skillOneDamageKind = DamageKind.Physics;
        // The sword damage multiplier is read from the Tressis assigned just above, so this line
        // must follow that assignment.
        this.skillOneRate = tressis.skillOneRate;
        #endregion

        #region Boss 
        this.theresa = _theresa;
        #endregion

        #region Self
        this.transformIndex = _transformIndex;
        #endregion

        SetEnemyIntoAggro();
    }

    #region Damage Control
    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        // The counter window is closed even when the enemy is already dead; a dead enemy then
        // returns before any damage reaction or aggro change.
        CloseCounterAttackWindow();

        if (stats.isDead)
        {
            return;
        }

        base.AbstructControl(_damageType, _transform, _pastTransform);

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
            // Unlisted damage types get no reaction but still reach the aggro call below.
            default: break;
        }

        SetEnemyIntoAggro();
    }
    #endregion

    public override void Death()
    {
        base.Death();

        stateMachine.ChangeState(deadState);
    }

    public override void Revive()
    {
        base.Revive();
    }

    public override void Flip()
    {
        // Listeners are notified on every call, even when the rotation below is skipped because a
        // previous one is still running.
        if (this.onFLipped != null)
        {
            this.onFLipped();
        }

        // The target is the current Y angle plus 180, reached over 0.225 seconds.
        Quaternion targetRotation = Quaternion.Euler(0, transform.eulerAngles.y + 180, 0);
        if (flipCoroutine == null)
        {
            flipCoroutine = StartCoroutine(SmoothRotate(targetRotation, 0.225f));
        }
    }

    /// <summary>
    /// Handles Tressis's skill-one event. The event is ignored while the enemy is dead, already in
    /// skill one, or still in startState.
    /// </summary>
    public void ChangIntoAttackState()
    {
        if (stats.isDead)
        {
            return;
        }

        if (stateMachine.currentState == skillOneState)
        {
            return;
        }

        if (stateMachine.currentState == startState)
        {
            return;
        }

        stateMachine.ChangeState(skillOneState);
    }

    public void OnTheresaRevive()
    {
        // Handles Theresa's revive event by passing the full maximum health to TakeDamge.
        this.stats.TakeDamge(this.stats.maxHealth.GetValue());
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }
}
