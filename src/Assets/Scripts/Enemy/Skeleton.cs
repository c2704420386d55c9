/*
 * Drives a minion enemy through calm idle and move, battle idle, move and attack, stun and dead
 * states. The battle states reuse the Idle and Move animation names, so they differ from the calm
 * ones only in logic. Each frame it runs the base update and turns a calm skeleton around at
 * ledges, walls and stepped obstacles. Damage enters through AbstructControl: most types send a
 * living, unstunned skeleton to battle idle, while past damage and successful counters stun it.
 */
using System.Collections;
using UnityEngine;

public class Skeleton : Enemy
{
    #region States
    public SkeletonIdleState idleState { get; private set; }
    public SkeletonMoveState moveState { get; private set; }
    public SkeletonBattleIdleState battleIdleState { get; private set; }
    public SkeletonBattleMoveState battleMoveState { get; private set; }
    public SkeletonBattleAttackState battleAttackState { get; private set; }
    public SkeletonStunState stunState { get; private set; }
    public SkeletonDeadState deadState { get; private set; }

    #endregion

    protected override void Awake()
    {
        base.Awake();

        idleState = new SkeletonIdleState(this, stateMachine, "Idle", this);
        moveState = new SkeletonMoveState(this, stateMachine, "Move", this);
        // This uses the same "Idle" animation as idleState; only the state logic differs.
        battleIdleState = new SkeletonBattleIdleState(this, stateMachine, "Idle", this);
        battleMoveState = new SkeletonBattleMoveState(this, stateMachine, "Move", this);
        battleAttackState = new SkeletonBattleAttackState(this, stateMachine, "Attack", this);
        stunState = new SkeletonStunState(this, stateMachine, "Stun", this);
        deadState = new SkeletonDeadState(this, stateMachine, "Dead", this);
    }

    protected override void Start()
    {
        base.Start();

        // Marks the skeleton as a minion; the state machine starts from idle after Awake has built
        // the states.
        enemyType = EnemyType.Minion;

        stateMachine.Initialize(idleState);
    }

    protected override void Update()
    {
        base.Update();
        FlipController();
    }

    protected override void FlipController()
    {
        base.FlipController();

        // Unaggro turning around logic
        if (isGrounded && !isInAggro)
        {
            // A calm skeleton reverses at a ledge, wall or stepped obstacle; turning in battle is
            // left to the base controller.
            if (isAirAheaded || isWalled || isSteppedX)
            {
                Flip();
            }
        }
    }

    #region Damage Control
    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        // The window is closed before the dead check, so any hit, even on a dead skeleton, ends
        // the counter window.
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

        if (stateMachine.currentState != stunState)
        {
            // The skeleton changes state straight to battle idle instead of calling
            // SetEnemyIntoAggro; a stunned skeleton keeps its stun.
            stateMachine.ChangeState(battleIdleState);
        }
    }

    public override void PastDamage(Transform _playerTransform, Transform _pastTransform)
    {
        base.PastDamage(_playerTransform, _pastTransform);

        if (stats.isDead)
        {
            return;
        }

        // Past damage stuns a living skeleton whatever its current state.
        stateMachine.ChangeState(stunState);
    }

    public override void SwordFlyDamage(Transform _transform)
    {
        base.SwordFlyDamage(_transform);

        // The move to battle idle waits until the animator speed is nonzero; the coroutine checks
        // for death itself.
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
            stateMachine.ChangeState(battleIdleState);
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
            stateMachine.ChangeState(battleIdleState);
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
            stateMachine.ChangeState(battleIdleState);
        }
    }
    #endregion

    IEnumerator Wait2BattleIdel()
    {
        // Polls once per frame while the animator speed is zero.
        while (anim.speed == 0)
        {
            yield return null;
        }

        // Only death is checked here, not stun, so a skeleton that is stunned during the wait
        // still goes to battle idle.
        if (!stats.isDead)
        {
            stateMachine.ChangeState(battleIdleState);
        }
    }

    public override bool isPlayerCounterSuccessful()
    {
        // The base decides whether the counter lands; on success a living skeleton is stunned, and
        // the base result is returned either way.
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

    public override void Death()
    {
        // The counter window is closed first, so a dying skeleton cannot be countered.
        CloseCounterAttackWindow();
        base.Death();

        // The dead state is entered after the base death handling has run.
        stateMachine.ChangeState(deadState);
    }

    public override void Revive()
    {
        base.Revive();
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }
}
