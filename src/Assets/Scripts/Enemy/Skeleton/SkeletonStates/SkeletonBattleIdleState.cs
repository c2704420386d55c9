/*
 * Skeleton battle idle. It stands still and moves to battle move only when it is grounded and
 * nothing holds it back: no pending attack, busy flag, edge, wall, step or nearness to the player.
 */
using UnityEngine;

public class SkeletonBattleIdleState : SkeletonBattleState
{
    private Skeleton enemy;
    public SkeletonBattleIdleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Skeleton _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {
        this.enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        enemy.SetVelocity(0, 0);
    }

    public override void Update()
    {
        base.Update();

        // The base Update may already have switched to attack or idle; returning here keeps this
        // frame from overriding that change.
        if (stateMachine.currentState != enemy.battleIdleState)
        {
            return;
        }

        if (!enemy.busyForStunReturn && !enemy.busyForKnockBackReturn && !enemy.busyForFlipReturn && !enemy.busyForAttackReturn
            && !enemy.canAttack && !enemy.isAirAheaded && !enemy.isWalled && !enemy.isSteppedX
            && !enemy.TooClose2Player() && enemy.isGrounded)
        {
            stateMachine.ChangeState(enemy.battleMoveState);
        }
    }
}
