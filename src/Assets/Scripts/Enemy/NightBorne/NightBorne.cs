/*
 * Drives an elite enemy through idle, move, attack, stun and dead states, which Awake builds and
 * Start sets going from idle. Each frame it runs the base enemy update, raises its attack rate
 * toward a cap while it is calm, and turns it around at ledges, walls and stepped obstacles while
 * it is calm. AbstructControl sends each damage type to a handler that puts a living, unstunned
 * enemy into aggro, while past damage and successful player counters stun it. Entering aggro stops
 * the attack rate ramp, and the ramp starts again from the reached value once the enemy is calm.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NightBorne : Enemy
{
    [Header("Sound Effects")]
    public AudioSource selfBoomSound;
    public float selfBoomSoundPitch;

    /// <summary>
    /// maxAttackRate caps currentAttackRate: the ramp coroutine is started only while
    /// currentAttackRate is below it, and the ramp ends by setting currentAttackRate to it exactly.
    /// </summary>
    [Header("Attack Rate info")]
    // 攻击速度增加上限
    [SerializeField] private float maxAttackRate;
    /// <summary>
    /// Handle of the running ramp coroutine, or null when none runs; it keeps
    /// AttackRateIncreaseController from starting a second copy and lets SetEnemyIntoAggro stop
    /// this one.
    /// </summary>
    private Coroutine attackRateIncreaseCoroutine;
    public float currentAttackRate;

    [Header("Self Boom info")]
    public float selfBoomRadius;
    public float selfBoomRate;

    [Header("Be Stunned info")]
    public int currentAttackSpeedImproveTimes;
    public int maxAttackSpeedImproveTimes;
    public float onceSpeedImproveValue;

    #region States
    public NightIdleState idleState { get; private set; }
    public NightMoveState moveState { get; private set; }
    public NightAttackState attackState { get; private set; }
    public NightDeadState deadState { get; private set; }
    public NightStunState stunState { get; private set; }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // Each state gets this object twice, once as the general Enemy and once as NightBorne, so
        // states can reach NightBorne-only members such as moveState and idleState.
        idleState = new NightIdleState(this, stateMachine, "Idle", this);
        moveState = new NightMoveState(this, stateMachine, "Move", this);
        attackState = new NightAttackState(this, stateMachine, "Attack", this);
        deadState = new NightDeadState(this, stateMachine, "Dead", this);
        stunState = new NightStunState(this, stateMachine, "Stun", this);
    }

    protected override void Start()
    {
        base.Start();

        enemyType = EnemyType.Elite;

        // This must follow Awake, which creates the state objects.
        stateMachine.Initialize(idleState);

        // The rate starts from the first entry of the stats table, and the ramp later raises it
        // toward maxAttackRate.
        currentAttackRate = enemyStats.regularAttackRate[0];

        currentAttackSpeedImproveTimes = 0;

        // Caches the boom sound's pitch as it is set on the AudioSource at startup.
        selfBoomSoundPitch = selfBoomSound.pitch;
    }

    protected override void Update()
    {
        base.Update();
        AttackRateIncreaseController();
        FlipController();
    }

    private void AttackRateIncreaseController()
    {
        // The ramp starts only when none is running, the rate is below the cap and the enemy is
        // calm; after SetEnemyIntoAggro stops it, the next calm frame starts it again from the
        // current value.
        if (attackRateIncreaseCoroutine == null && currentAttackRate < maxAttackRate && isInAggro == false)
        {
            attackRateIncreaseCoroutine = StartCoroutine(AttackRateIncrease());
        }
    }

    protected override void FlipController()
    {
        base.FlipController();

        // Unaggro turning around logic
        if (isGrounded && isInAggro == false)
        {
            // A calm patrol reverses here instead of stopping at a ledge, wall or stepped
            // obstacle; turning in aggro is left to the base controller.
            if (isAirAheaded || isWalled || isSteppedX)
            {
                Flip();
            }
        }
    }

    public override void Death()
    {
        // The counter window is closed before death is handled, so a dying enemy can no longer be
        // countered.
        CloseCounterAttackWindow();
        base.Death();

        stateMachine.ChangeState(deadState);
    }

    public override void Revive()
    {
        base.Revive();
    }

    #region Damage Control
    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        // This runs before the dead check, so a hit on a dead enemy still closes the counter
        // window; dead enemies then skip the base handling and the per-type handlers.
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
            default: break;
        }
    }

    public override void RegularDamage(Transform _transform)
    {
        base.RegularDamage(_transform);

        if (stats.isDead)
        {
            return;
        }

        // A stunned enemy keeps its stun; any other state is put into aggro, which also stops the
        // attack rate ramp.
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

        // Past damage stuns a living enemy whatever state it is in.
        stateMachine.ChangeState(stunState);
    }

    public override void SwordFlyDamage(Transform _transform)
    {
        base.SwordFlyDamage(_transform);

        // No dead check happens here; the coroutine checks for death itself after its wait.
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
    #endregion

    IEnumerator Wait2BattleIdel()
    {
        // Polls once per frame while the animator speed is zero; after that, only a living,
        // unstunned enemy is put into aggro.
        while (anim.speed == 0)
        {
            yield return null;
        }

        if (!stats.isDead && stateMachine.currentState != stunState)
        {
            SetEnemyIntoAggro();
        }
    }

    IEnumerator AttackRateIncrease()
    {
        float duration = 8f; // 持续时间
        float elapsedTime = 0f; // 记录已过去的时间

        // There are eight steps one second apart; elapsedTime counts steps, and t never reaches 1
        // inside the loop, so the assignment after the loop is what sets the cap.
        while (elapsedTime < duration)
        {
            // Each step closes a growing share of the remaining gap, with t = 0, 1/8, … 7/8. With
            // a rate of 1 and a cap of 2 the rate stays 1 at t = 0, becomes 1.125 after one
            // second, then 1.125 + 0.25 × 0.875 ≈ 1.344, and so on.
            currentAttackRate = Mathf.Lerp(currentAttackRate, maxAttackRate, elapsedTime / duration);
            elapsedTime++;
            yield return new WaitForSeconds(1f);
        }

        currentAttackRate = maxAttackRate; // 确保在持续时间结束时 attackRate 的值为 maxAttackRate
        // With the handle cleared and the rate at the cap, AttackRateIncreaseController will not
        // start another ramp.
        attackRateIncreaseCoroutine = null;
    }

    public override bool isPlayerCounterSuccessful()
    {
        // The base result is returned unchanged; on success a living enemy is also forced into the
        // stun state.
        if (base.isPlayerCounterSuccessful())
        {
            if (!stats.isDead)
            {
                stateMachine.ChangeState(stunState);
            }

            return true;
        }
        return false;
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.color = Color.yellow;
        // Draws a yellow wire sphere of selfBoomRadius around pastCrystalGenerateTransform in the
        // editor.
        Gizmos.DrawWireSphere(pastCrystalGenerateTransform.position, selfBoomRadius);
    }

    public override void SetEnemyIntoAggro()
    {
        base.SetEnemyIntoAggro();
        // The ramp is stopped and its handle cleared, so the attack rate stays where it is for the
        // whole aggro period.
        if (attackRateIncreaseCoroutine != null)
        {
            StopCoroutine(attackRateIncreaseCoroutine);
            attackRateIncreaseCoroutine = null;
        }
    }
}
