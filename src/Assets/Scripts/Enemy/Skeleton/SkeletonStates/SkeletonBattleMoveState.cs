/*
 * Moves a skeleton during battle. It hands control back to battleIdleState whenever it is stunned,
 * knocked back or flipping, faces a ledge, wall or step, is too close to the player, or can attack
 * again.
 */
using UnityEngine;

public class SkeletonBattleMoveState : SkeletonBattleState
{
    private Skeleton enemy;
    public SkeletonBattleMoveState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Skeleton _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {
        this.enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Exit()
    {
        base.Exit();
    }

    /// <summary>
    /// Each check changes state and returns at once, so neither the velocity update nor base.Update
    /// runs on those frames.
    /// </summary>
    public override void Update()
    {
        // 如果敌人处于中断状态 或者 正在攻击 回到 Idle
        if (enemy.busyForStunReturn == true)
        {
            stateMachine.ChangeState(enemy.battleIdleState);
            return;
        }

        if (enemy.busyForKnockBackReturn == true)
        {
            stateMachine.ChangeState(enemy.battleIdleState);
            return;
        }

        if (enemy.busyForFlipReturn == true)
        {
            stateMachine.ChangeState(enemy.battleIdleState);
            return;
        }

        // 如果敌人决定转向 或者 碰壁 或者 接近亮面 回到 Idle
        if (enemy.isAirAheaded == true || enemy.isWalled == true || enemy.isSteppedX == true)
        {
            stateMachine.ChangeState(enemy.battleIdleState);
            return;
        }

        // 如果敌人离角色太近 回到 Idle
        if (enemy.TooClose2Player() == true)
        {
            stateMachine.ChangeState(enemy.battleIdleState);
            return;
        }

        // 如果敌人的攻击冷却好了 回到 Idle
        if (enemy.canAttack)
        {
            stateMachine.ChangeState(enemy.battleIdleState);
            return;
        }

        // Move
        enemy.SetVelocity(enemy.moveDirection * enemy.moveSpeed * enemy.aggroStateSpeedMultiplier, rb.velocity.y);

        // Reached only on frames that pass every exit check. The velocity set just above is
        // direction × move speed × aggro multiplier, e.g. -1 × 2 × 1.5 = -3, with vertical
        // velocity kept as is.
        base.Update();
    }
}
