/*
 * Skeleton patrol walk: for 7.5 seconds it walks along its facing at moveSpeed, keeping vertical
 * speed, then goes idle. Detection or aggro switches to battle idle before any movement.
 */
using UnityEngine;

public class SkeletonMoveState : EnemyState
{
    private Skeleton enemy;
    public SkeletonMoveState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Skeleton _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        stateTimer = 7.5f;
    }

    public override void Update()
    {
        base.Update();

        // 发现角色 进入战斗
        if (enemy.detectedPlayer || enemy.isInAggro)
        {
            stateMachine.ChangeState(enemy.battleIdleState);
            return;
        }

        // facingRight acts as the sign of the speed, so it sets the walking direction.
        enemy.SetVelocity(enemy.facingRight * enemy.moveSpeed, rb.velocity.y);

        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
        }
        else
        {
            stateMachine.ChangeState(enemy.idleState);
        }
    }
}
