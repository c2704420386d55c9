/*
 * Slime attack state. isAttacking stays true from Enter to Exit, and the attack animation's finish
 * trigger makes the next Update return to idle.
 */
using UnityEngine;

public class SlimeAttackState : EnemyState
{
    private Slime enemy;
    public SlimeAttackState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Slime _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        enemy.isAttacking = true;
    }

    public override void Exit()
    {
        base.Exit();
        // Cleared in Exit, so the flag also drops when another state interrupts the attack.
        enemy.isAttacking = false;
    }

    public override void Update()
    {
        base.Update();
        if (attackEndTriggerCalled)
        {
            stateMachine.ChangeState(enemy.idleState);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        attackEndTriggerCalled = true;
    }
}
