/*
 * Drives a two-phase boss. Awake builds the A-phase and B-phase states on the shared state
 * machine, and Start enters A_Idle and subscribes FadeAwayTrigger to the stats' health-change
 * event. Update ticks facing, the A-skill and skill-two cooldowns, and the temporary PM damage
 * bonus every frame. Damage is routed by type to the base handlers, and a successful player
 * counter forces the stun state. Revive makes the boss invincible, runs the enemyDestory callback,
 * switches to the revive state and applies the second-phase stat changes. The B states read and
 * toggle the public flags here, chiefly canFadeAway, nextLargeAttack and the skill-ready flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

public class KuiLong : Enemy
{
    [Header("Sound Effects")]
    public AudioSource skilFifthAttackTransportSound;
    public float skilFifthAttackTransportSoundPitch;
    public AudioSource skillskilFifthAttackSound;
    public float skillskilFifthAttackSoundPitch;
    public AudioSource callBlueFireSound;
    public float callBlueFireSoundPitch;

    [Header("Major info")]
    [SerializeField] private int attackTimeReductionImprove;
    public float displacementRate;
    /// <summary>
    /// Set false by the large-attack, skill-two, stun and dead states while they run, so
    /// FadeAwayTrigger cannot pull the boss out of them; each restores it on exit.
    /// </summary>
    public bool canFadeAway;

    [Header("A_Skill info")]
    public bool a_SkillReady;
    public float a_SkillCooldown;
    public float a_SkillTimer;
    /// <summary>
    /// FadeAwayTrigger ignores every health change while this is false.
    /// </summary>
    public bool enterSecondState;

    [Header("Fade Away info")]
    public float fadeAwayDuration;
    /// <summary>
    /// Guards OnPMDamageIncrease so the bonus modifier is added once per window rather than on
    /// every hit.
    /// </summary>
    public bool pmIncreaseOn;
    public int fadeInPMDamageIncrease;
    public float fadeInPMDamageIncreaseDuration;
    /// <summary>
    /// Reset to fadeInPMDamageIncreaseDuration on each qualifying health change, so repeated hits
    /// extend the bonus window.
    /// </summary>
    public float fadeInPMDamageIncreaseTimer;

    [Header("B_Skill info")]
    public float idleDuration = 0.25f;

    [Header("Skill Two info")]
    public DamageKind skillTwoDamageKind;
    public int indexOfSkillTwoPosition;
    public List<int> skillTwoPosition;
    public bool skillTwoUnLocked;
    public float when2OpenThisSkill;
    public int skillTwoIndex;
    public List<float> skillTwoRate;
    /// <summary>
    /// Set by SkillTwoController when skillTwoTimer drops below zero; B_LargeAttackState sets it
    /// false when it starts skill two.
    /// </summary>
    public bool skillTwoReady;
    public float skillTwoCoolDown;
    public float skillTwoTimer;

    [Header("Large Attack info")]
    public bool isReviveLargeAttack = false;    //检查是否为LargeAttack复活状态
    [Space]
    public bool nextLargeAttack;
    public float largeAttackRate;
    /// <summary>
    /// Animator speed multiplier: 1 at Start, raised by SpeedUp up to maxSpeed; B_MoveState leaves
    /// for fade-away once it exceeds 2.5.
    /// </summary>
    public float currentSpeed;
    public float maxSpeed;
    public float perSpeedIncrease;

    [Header("C_BlueFire info")]
    public int perBlueFireReductionImprove;
    public GameObject blueFirePrefab;
    /// <summary>
    /// The A-skill cooldown only counts down while this is positive.
    /// </summary>
    public int restBlueFireCallTimes;
    public int currentBlueFireNumber;
    public float blueFireStrength;
    public int blueFireLineIn;
    [Space]
    public bool blueFireCanFadeIn; // 如果DeadState的蓝火群礼后才变为true；否则false　

    //结束时作为一个CallBack使改善的Teresa化为痕迹
    public Action enemyDestory;

    #region B阶段的状态机

    public A_IdleState a_idleState { get; protected set; }
    public A_SkillState a_skillState { get; protected set; }
    public A_ReviveState a_reviveState { get; protected set; }

    public B_IdleState b_idleState { get; private set; }
    public B_MoveState b_moveState { get; private set; }
    public B_AttackState b_attackState { get; private set; }

    public B_SkillTwoState b_skillTwoState { get; private set; }
    public B_LargeAttackState b_largeAttackState { get; private set; }

    public B_FadeAwayState b_fadeAwayState { get; private set; }    //B阶段的消失与出现
    public B_FadeInState b_fadeInState { get; private set; }

    public B_StunState b_stunState { get; private set; }    //B阶段的受伤与死亡
    public B_DeadState b_deadState { get; private set; }

    #endregion
    
    public KuiLongSit sit { get; protected set; }
    public KuiLongBlueFire blueFire { get; protected set; }
    public KuiLongStats kuiLongStats { get; protected set; }
    
    /// <summary>
    /// When this object is destroyed, tells Talk_UI, if an instance exists, that training was
    /// passed; B_FadeAwayState destroys the boss after death.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Talk_UI.instance != null)
        {
            Talk_UI.instance.PassedTraining();
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Both child components are disabled again in Start.
        sit = GetComponentInChildren<KuiLongSit>();
        blueFire = GetComponentInChildren<KuiLongBlueFire>();
        // Requires the stats component to be a KuiLongStats; the as-cast yields null otherwise,
        // and the subscription in Start would throw.
        kuiLongStats = stats as KuiLongStats;

        #region A阶段的状态机

        // Each state gets this object twice: as the Enemy base and typed as KuiLong, so it can
        // reach the boss-specific fields.
        a_idleState = new A_IdleState(this, stateMachine, "A_Idle", this);
        a_skillState = new A_SkillState(this, stateMachine, "A_Skill", this);
        a_reviveState = new A_ReviveState(this, stateMachine, "A_Revive", this);

        #endregion

        #region B阶段的状态机

        b_idleState = new B_IdleState(this, stateMachine, "B_Idle", this);
        b_moveState = new B_MoveState(this, stateMachine, "B_Move", this);
        b_attackState = new B_AttackState(this, stateMachine, "B_Attack", this);

        b_skillTwoState = new B_SkillTwoState(this, stateMachine, "B_Skill_2", this);
        b_largeAttackState = new B_LargeAttackState(this, stateMachine, "B_LargeAttack", this);

        b_fadeAwayState = new B_FadeAwayState(this, stateMachine, "B_FadeAway", this);
        b_fadeInState = new B_FadeInState(this, stateMachine, "B_FadeIn", this);

        b_stunState = new B_StunState(this, stateMachine, "B_Stun", this);
        b_deadState = new B_DeadState(this, stateMachine, "B_Dead", this);

        #endregion
    }

    protected override void Start()
    {
        base.Start();
        enemyType = EnemyType.Boss;
        
        // The fight starts in the A-phase idle state.
        stateMachine.Initialize(a_idleState);
        sit.enabled = false;
        blueFire.enabled = false;
        
        currentSpeed = 1;
        // From here on, every health change reported by the stats runs FadeAwayTrigger.
        kuiLongStats.kuiLongHealthChange += FadeAwayTrigger;

        skillTwoUnLocked = false;
        blueFireLineIn = 0;
        blueFireCanFadeIn = false;
        canFadeAway = true;
        // The first A-skill becomes ready 0.25 s after restBlueFireCallTimes is positive and the
        // skill is not already ready.
        a_SkillTimer = 0.25f;

        // Stores each sound's configured pitch in its field; all three AudioSources must be
        // assigned or this throws.
        skilFifthAttackTransportSoundPitch = skilFifthAttackTransportSound.pitch;
        skillskilFifthAttackSoundPitch = skillskilFifthAttackSound.pitch;
        callBlueFireSoundPitch = callBlueFireSound.pitch;
    }

    protected override void Update()
    {
        base.Update();

        FlipController();
        ASkillController();
        SkillTwoController();
        FadeInDamageIncreaseController();
    }

    protected override void FlipController()
    {
        base.FlipController();
    }

    private void ASkillController()
    {
        // Example: a_SkillCooldown 5. The timer falls from 0.25, and on the first frame at or
        // below zero the skill becomes ready and the timer resets to 5. It only counts again after
        // something clears a_SkillReady.
        if (restBlueFireCallTimes > 0 && !a_SkillReady)
        {
            if (a_SkillTimer > 0)
            {
                a_SkillTimer -= Time.deltaTime;
            }
            else
            {
                a_SkillTimer = a_SkillCooldown;
                a_SkillReady = true;
            }
        }
    }

    private void SkillTwoController()
    {
        // Runs even while skillTwoUnLocked is false, so readiness can build up before the skill is
        // unlocked.
        if (!skillTwoReady)
        {
            skillTwoTimer -= Time.deltaTime;

            if(skillTwoTimer < 0)
            {
                skillTwoReady = true;
                skillTwoTimer = skillTwoCoolDown;
            }
        }
    }

    private void FadeInDamageIncreaseController()
    {
        // While positive the timer counts down. Once it reaches zero, every frame clears
        // pmIncreaseOn and calls CancelPMDamgeIncrease, so the bonus ends
        // fadeInPMDamageIncreaseDuration seconds after the last qualifying hit.
        if (fadeInPMDamageIncreaseTimer > 0)
        {
            fadeInPMDamageIncreaseTimer -= Time.deltaTime;
        }
        else
        {
            pmIncreaseOn = false;
            CancelPMDamgeIncrease();
        }
    }

    #region Damage Related

    // If Player's Counter succeeded.
    public override bool isPlayerCounterSuccessful()
    {
        // If the base class accepts the counter, a living boss is forced into B_StunState from any
        // state; a dead boss still reports the counter as successful.
        if (base.isPlayerCounterSuccessful())
        {
            if (!stats.isDead)
            {
                stateMachine.ChangeState(b_stunState);
            }
            return true;
        }
        return false;
    }

    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        base.AbstructControl(_damageType, _transform, _pastTransform);

        // Damage types with no case here get only the base handling.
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

        // Damage of any type puts the boss into aggro.
        SetEnemyIntoAggro();
    }

    #endregion


    public override void Death()
    {
        base.Death();
        // Dying while faded away makes the boss visible and plays the fade-in state instead of the
        // death state.
        if(stateMachine.currentState == b_fadeAwayState)
        {
            SetVisible();
            stateMachine.ChangeState(b_fadeInState);
        }
        else
        {
            stateMachine.ChangeState(b_deadState);
        }
        // Skipped if the death sound is already playing, so it does not restart.
        if (!deadSound.isPlaying)
            PlaySFX(deadSound, deadSound.pitch);
    }

    public override void Revive()
    {
        base.Revive();

        // Eitry this State to revive
        stats.invincibleState = true;

        // Subscribers are notified before the state change and the phase-two stat changes.
        if (enemyDestory != null) enemyDestory();

        stateMachine.ChangeState(a_reviveState);
        EnterSecondPhase();        
    }


    public void EnterSecondPhase()
    {
        // Phase two raises damage and max health by a factor of 1.5, lowers defense to 0.7 of its
        // value and adds 20 critical chance.
        stats.damage.AddMultiplier(1.5f);
        stats.maxHealth.AddMultiplier(1.5f);
        stats.defense.AddMultiplier(0.7f);
        stats.criticalChance.AddModifier(20);
    }

    #region B Stage State Machine
    /// <summary>
    /// Health-change handler. It does nothing when dead, before the second state, or when already
    /// fading away. Otherwise it starts or refreshes the PM damage bonus window and queues a
    /// fade-away after the next attack. It switches to B_FadeAwayState at once only when
    /// canFadeAway allows it.
    /// </summary>
    protected void FadeAwayTrigger()
    {
        if(stats.isDead || !enterSecondState) { return; }
        if (stateMachine.currentState == b_fadeAwayState)
        {
            return;
        }

        if (!pmIncreaseOn)
        {
            pmIncreaseOn = true;
            OnPMDamageIncrease();
        }

        fadeInPMDamageIncreaseTimer = fadeInPMDamageIncreaseDuration;
        nextLargeAttack = true;

        if (canFadeAway)
        {
            stateMachine.ChangeState(b_fadeAwayState);
        }
    }
    public void SpeedUp()
    {
        // Once currentSpeed equals maxSpeed (within 1e-6), nothing changes. Otherwise it rises by
        // perSpeedIncrease, clamped to maxSpeed: with step 0.3 and max 3, 2.8 becomes 3. The value
        // also goes to originalAnimSpeed and the animator.
        if (Math.Abs(currentSpeed - maxSpeed) < 0.000001)
        {
            return;
        }
        currentSpeed = Mathf.Min(maxSpeed, currentSpeed + perSpeedIncrease);
        originalAnimSpeed = currentSpeed;
        anim.speed = currentSpeed;
    }
    /// <summary>
    /// Calls must come in on/off pairs, as the attack states make in Enter and Exit, or the added
    /// reduction stays applied.
    /// </summary>
    public void AttackTimeDamageReduction(bool _turnOn) //攻击时抗性提升
    {
        if (_turnOn)
        {
            stats.physicalDamageReduction.AddModifier(attackTimeReductionImprove);
            stats.magicalDamageReduction.AddModifier(attackTimeReductionImprove);
        }
        else
        {
            stats.physicalDamageReduction.RemoveModifier(attackTimeReductionImprove);
            stats.magicalDamageReduction.RemoveModifier(attackTimeReductionImprove);
        }
    }


    public void SetInVisible() //在消失间使其玩家身下落至玩家身侧
    {
        // Moves the boss 150 units below the player with physics and the collider off, so it
        // neither falls nor takes hits while hidden.
        ThingsFallDown();
        rb.isKinematic = true;
        rb.gravityScale = 0;
        capsuleCollider.enabled = false;
        transform.position =
            new Vector3(player.transform.position.x, player.transform.position.y - 150f, player.transform.position.z);
    }

    public void SetVisible() //现行出现点为玩家后方固定位置
    {
        // Restores physics, turns the boss, then places it displacementRate from the player at the
        // player's height: behind the player while alive, in front once dead. Example: player at
        // x=10 with facingRight 1 and rate 3 puts a living boss at x=7.
        rb.isKinematic = false;
        rb.gravityScale = originalGravity;
        capsuleCollider.enabled = true;
        AdjustFacingDir();
        transform.position = new Vector3(
            player.transform.position.x - ((stats.isDead ? -1 : 1) * player.facingRight * displacementRate),
            player.transform.position.y, player.transform.position.z);
    }

    private void AdjustFacingDir() //将面朝方向调整至与现在应出现点与玩家相对的位置
    {
        // A living boss appears behind the player and must face the same way; a dead one appears
        // in front and must face the opposite way. It flips when the product of the two facing
        // values has the wrong sign.
        if (stats.isDead)
        {
            if (facingRight * player.facingRight > 0)
            {
                Flip();
            }
        }
        else
        {
            if (facingRight * player.facingRight < 0)
            {
                Flip();
            }
        }
    }
    #endregion

    public void OnPMDamageIncrease()
    {
        // Adds the same flat amount to physical and magical damage increase; CancelPMDamgeIncrease
        // removes exactly that amount.
        stats.physicsDamageIncrease.AddModifier(fadeInPMDamageIncrease);
        stats.magicDamageIncrease.AddModifier(fadeInPMDamageIncrease);
    }

    public void CancelPMDamgeIncrease()
    {
        stats.physicsDamageIncrease.RemoveModifier(fadeInPMDamageIncrease);
        stats.magicDamageIncrease.RemoveModifier(fadeInPMDamageIncrease);
    }

    /// <summary>
    /// 翻转Boss
    /// </summary>
    public override void Flip()
    {
        // The target is 180° around y from the current angle. A flip asked for while a rotation
        // coroutine is still stored is dropped, and onFLipped fires only when a rotation actually
        // starts.
        Quaternion newRotation = Quaternion.Euler(0, this.transform.eulerAngles.y + 180, 0);

        if (flipCoroutine == null)
        {
            onFLipped?.Invoke();
            flipCoroutine = StartCoroutine(SmoothRotate(newRotation, 0.225f));
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }
}
