/*
 * Skeleton patrol idle: it stands for four seconds, then walks. Detection or lasting aggro
 * switches to battle idle before the timer is touched, so the timer does not run during a fight.
 */
using UnityEngine;

public class SkeletonIdleState : EnemyState
{
    private Skeleton enemy;
    public SkeletonIdleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Skeleton _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        stateTimer = 4f;
        enemy.SetVelocity(0, 0);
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

        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
        }
        else if (enemy.isGrounded)
        {
            // Reached only after the timer is spent and the skeleton is grounded; in the air it
            // stays idle until it lands.
            stateMachine.ChangeState(enemy.moveState);
        }
    }
}
