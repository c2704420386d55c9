/*
 * Skeleton attack within battle. It runs the shared battle logic, keeps isAttacking set while
 * active, and returns to battle idle on the Update after the attack animation's finish trigger.
 */
using UnityEngine;

public class SkeletonBattleAttackState : SkeletonBattleState
{
    private Skeleton enemy;
    public SkeletonBattleAttackState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Skeleton _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {
        this.enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        enemy.isAttacking = true;
    }

    public override void Exit()
    {
        base.Exit();
        enemy.isAttacking = false;
    }

    public override void Update()
    {
        // Because isAttacking is set, the base check will not start a second attack from inside
        // this state.
        base.Update();

        if (attackEndTriggerCalled)
        {
            stateMachine.ChangeState(enemy.battleIdleState);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        attackEndTriggerCalled = true;
    }
}
