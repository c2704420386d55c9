/*
 * An elite enemy that builds its seven states in Awake, starts idle, and each frame ticks three
 * skill cooldowns and queues each skill's number once its cooldown is done. The ground states pop
 * the front of skillQueue to choose the next skill state, so the order in which cooldowns finish
 * sets the order of casts. While the queue is empty it gains PMReductionIncrease to physical and
 * magical damage reduction, and it loses this as soon as a skill is waiting. Most damage types
 * push it into aggro unless it is dead or stunned, and death switches it to the dead state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Necromancer : Enemy
{
    /// <summary>
    /// Amount added to both damage reduction stats while no skill is queued, and removed again once
    /// one is.
    /// </summary>
    public int PMReductionIncrease = 40;
    [Header("Skill Sound Effects")]
    public AudioSource skillOneSound;
    public AudioSource skillTwoSound;
    public AudioSource skillThreeSound;
    /// <summary>
    /// These pitches are copied from the AudioSources in Start, so they hold each source's starting
    /// pitch.
    /// </summary>
    public float skillOneSoundPitch;
    public float skillTwoSoundPitch;
    public float skillThreeSoundPitch;
    [Header("Skill Queue")]
    public bool PMReductionApplied;
    /// <summary>
    /// The three skill controllers append entries and the ground state removes them from the front.
    /// LockMirrorSkill removes a pending 2.
    /// </summary>
    public List<int> skillQueue;//Number 1 refers to skill one and so on
    [Header("Skill One info")]
    public float skillOneCooldown;
    /// <summary>
    /// Set when skill one is queued; while it stays true the controller will not queue the skill
    /// again.
    /// </summary>
    public bool skillOneReady;
    public float skillOneTimer;
    public float skillOneRate;
    [Header("Magic Ball info")]
    public GameObject magicBallPrefab;
    public Transform magicBallGenerateTransform;
    public float magicBallMaxSize;
    public float magicBallGrowSpeed;
    public float magicBallShrinkSpeed;
    [Header("Skill Two info")]
    public float skillTwoCooldown;
    public bool skillTwoReady;
    public float skillTwoTimer;
    [Header("Magic Mirror info")]
    public bool canGenerateMagicMirror;
    public GameObject magicMirrorPrefab;
    public MagicMirror_Controller magicMirrorController;
    public int magicMirrorHealth;
    public float magicMirrorSharedRate;
    [Header("Skill Three info")]
    public float skillThreeCooldown;
    public bool skillThreeReady;
    public float skillThreeTimer;
    [Space]
    public float recoveryRate;
    public float skillThreeRate;
    public float skillThreeCheckRadius;
    [Header("Magic Hit info")]
    public GameObject magicHitPrefab;
    public Color hitPlayerColor;
    public Color hitEnemyColor;

    [Space]
    public float damageChangeRate = 0.25f;
    public float damageChangeLastingDuration = 8f;
    public NecromancerIdleState idleState { get; private set; }
    public NecromancerMoveState moveState { get; private set; }
    public NecromanceStunState stunState { get; private set; }
    public NecromancerSkillOneState skillOneState { get; private set; }
    public NecromancerSkillTwoState skillTwoState { get;private set; }
    public NecromancerSkillThreeState skillThreeState { get; private set; }
    public NecromancerDeadState deadState { get; private set; }
    protected override void Awake()
    {
        base.Awake();
        // States are built in Awake so they exist before Start initializes the state machine with
        // idleState.
        idleState = new NecromancerIdleState(this, stateMachine, "Idle", this);
        moveState = new NecromancerMoveState(this, stateMachine, "Move", this);
        stunState = new NecromanceStunState(this, stateMachine, "Stun", this);
        skillOneState = new NecromancerSkillOneState(this, stateMachine, "SkillOne", this);
        skillTwoState = new NecromancerSkillTwoState(this, stateMachine, "SkillTwo", this);
        skillThreeState = new NecromancerSkillThreeState(this, stateMachine, "SkillThree", this);
        deadState = new NecromancerDeadState(this, stateMachine, "Dead", this);
    }
    protected override void Start()
    {
        base.Start();
        enemyType = EnemyType.Elite;
        stateMachine.Initialize(idleState);
        PMReductionApplied = false;
        // Each cooldown starts full, so no skill is queued until its first cooldown has passed.
        skillOneTimer = skillOneCooldown;
        skillTwoTimer = skillTwoCooldown;
        skillThreeTimer = skillThreeCooldown;
        skillOneReady = false;
        skillTwoReady = false;
        skillThreeReady = false;
        canGenerateMagicMirror = true;
        // Reads the pitch from each AudioSource, so all three sources must be assigned for Start
        // to finish.
        skillOneSoundPitch = skillOneSound.pitch;
        skillTwoSoundPitch = skillTwoSound.pitch;
        skillThreeSoundPitch = skillThreeSound.pitch;
    }

    protected override void Update()
    {
        // The skill controllers may add to the queue before PMReductionController checks it, so
        // the bonus is dropped in the same frame a skill becomes ready.
        base.Update();
        SkillOneController();
        SkillTwoController();
        SkillThreeController();
        PMReductionController();
        FlipController();
    }
    private void SkillOneController()
    {
        // Counts down by frame time, so a cooldown of 5 takes about 300 frames at 60 fps. At zero
        // or below, the skill is queued once, and the method then does nothing while skillOneReady
        // stays true.
        if (skillOneTimer > 0)
        {
            skillOneTimer -= Time.deltaTime;
            return;
        }
        if (!skillOneReady)
        {
            skillOneReady = true;
            skillQueue.Add(1);
        }
    }

    private void SkillTwoController()
    {
        // While the mirror is locked the timer stays where it is and does not count down.
        if (!canGenerateMagicMirror)
        {
            return;
        }
        if (skillTwoTimer > 0)
        {
            skillTwoTimer -= Time.deltaTime;
            return;
        }
        if (!skillTwoReady)
        {
            skillTwoReady = true;
            skillQueue.Add(2);
        }
    }

    private void SkillThreeController()
    {
        if (skillThreeTimer > 0)
        {
            skillThreeTimer -= Time.deltaTime;
            return;
        }
        if (!skillThreeReady)
        {
            skillThreeReady = true;
            skillQueue.Add(3);
        }
    }

    private void PMReductionController()
    {
        // The bonus is on exactly while the queue is empty: a queue of [1] removes it, and after
        // the ground state pops the last entry the next Update adds it back.
        if (skillQueue.Count > 0)
        {
            if (PMReductionApplied)
            {
                PMReductionApplied = false;
                CancelPMReduction();
            }
        }
        else
        {
            if (!PMReductionApplied)
            {
                PMReductionApplied = true;
                InvokePMReduction();
            }
        }
    }

    protected override void FlipController()
    {
        base.FlipController();
        if (isGrounded && !isInAggro)
        {
            if (isAirAheaded || isWalled || isSteppedX)
            {
                Flip();
            }
        }
    }

    public override void Death()
    {
        base.Death();
        stateMachine.ChangeState(deadState);
    }
    public override void Revive()
    {
        base.Revive();
    }
    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        // The counter-attack window is closed on every hit, even when the necromancer is dead,
        // because this runs before the dead check.
        CloseCounterAttackWindow();
        if (stats.isDead)
        {
            return;
        }
        base.AbstructControl(_damageType, _transform, _pastTransform);
        // After the base handling, each listed damage type goes to its own handler; other types
        // get nothing more here.
        switch (_damageType)
        {
            case DamageType.Regular:
                {
                    RegularDamage(_transform);
                    return;
                }
            case DamageType.Past:
                {
                    PastDamage(_transform, _pastTransform);
                    return;
                }
            case DamageType.SwordFly:
                {
                    SwordFlyDamage(_transform);
                    return;
                }
            case DamageType.Frozen:
                {
                    FrozenDamage();
                    return;
                }
            case DamageType.Thunder:
                {
                    ThunderDamage(_transform);
                    return;
                }
            case DamageType.Fired:
                {
                    FiredDamage(_transform);
                    return;
                }
        }
    }
    public override void RegularDamage(Transform _transform)
    {
        base.RegularDamage(_transform);
        if (stats.isDead)
        {
            return;
        }
        // Only hits taken outside the stun state put it into aggro.
        if (stateMachine.currentState != stunState)
        {
            SetEnemyIntoAggro();
        }
    }

    public override void PastDamage(Transform _playerTransform, Transform _pastTransform)
    {
        base.PastDamage(_playerTransform, _pastTransform);
        if (stats.isDead)
        {
            return;
        }
        if (stateMachine.currentState != stunState)
        {
            SetEnemyIntoAggro();
        }
    }

    public override void SwordFlyDamage(Transform _transform)
    {
        base.SwordFlyDamage(_transform);
        // Sword-fly damage does not check for aggro right away and leaves it to a coroutine.
        StartCoroutine(Wait2BattleIdel());
    }

    public override void FrozenDamage()
    {
        base.FrozenDamage();
        if (stats.isDead)
        {
            return;
        }
        if (stateMachine.currentState != stunState)
        {
            SetEnemyIntoAggro();
        }
    }

    public override void ThunderDamage(Transform _transform)
    {
        base.ThunderDamage(_transform);
        if (stats.isDead)
        {
            return;
        }
        if (stateMachine.currentState != stunState)
        {
            SetEnemyIntoAggro();
        }
    }

    public override void FiredDamage(Transform _transform)
    {
        base.FiredDamage(_transform);
        if (stats.isDead)
        {
            return;
        }
        if (stateMachine.currentState != stunState)
        {
            SetEnemyIntoAggro();
        }
    }

    private IEnumerator Wait2BattleIdel()
    {
        // Waits while the animator is paused (speed 0), then applies the same dead and stun checks
        // as the other handlers.
        while (anim.speed == 0)
        {
            yield return null;
        }
        if(stats.isDead)
        {
            yield break;
        }
        if (stateMachine.currentState != stunState)
        {
            SetEnemyIntoAggro();
        }
    }

    public IEnumerator FreeOfStun()
    {
        // Stunning is turned off at once. After 4.5 seconds knockback is enabled again and that
        // time is stored in lastTimeWasKnockBacked.
        canBeStunned = false;
        yield return new WaitForSeconds(4.5f);
        canBeKnockBacked = true;
        lastTimeWasKnockBacked = Time.time;
    }

    public void InvokePMReduction()
    {
        // Removal in CancelPMReduction passes the same value, which pairs it with the modifier
        // added here.
        enemyStats.physicalDamageReduction.AddModifier(PMReductionIncrease);
        enemyStats.magicalDamageReduction.AddModifier(PMReductionIncrease);
    }
    public void CancelPMReduction()
    {
        enemyStats.physicalDamageReduction.RemoveModifier(PMReductionIncrease);
        enemyStats.magicalDamageReduction.RemoveModifier(PMReductionIncrease);
    }
    public void LockMirrorSkill()
    {
        // Clears skill two's ready flag, stops its controller, and removes the first queued 2 if
        // there is one, which drops a pending mirror cast.
        skillTwoReady = false;
        canGenerateMagicMirror = false;
        skillQueue.Remove(2);
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        // The red circle shows the magic ball's maximum size around its spawn point, and the green
        // one shows skillThreeCheckRadius around pastCrystalGenerateTransform.
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(magicBallGenerateTransform.position,magicBallMaxSize);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(pastCrystalGenerateTransform.position, skillThreeCheckRadius);
    }
}
