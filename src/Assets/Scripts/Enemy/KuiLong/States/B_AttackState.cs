/*
 * Runs the boss's regular attack. Entering marks the boss as attacking and raises its damage
 * reduction, and leaving undoes both. When the animation reports its end, the boss goes to
 * B_FadeAwayState if a fade-away was queued or the player was hit, and otherwise back to
 * B_IdleState.
 */
using UnityEngine;

public class B_AttackState : EnemyState
{
    private KuiLong boss;

    public B_AttackState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, KuiLong _boss) 
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();
        boss.isAttacking = true;
        boss.AttackTimeDamageReduction(true);
    }

    public override void Exit()
    {
        base.Exit();
        boss.isAttacking = false;
        boss.AttackTimeDamageReduction(false);
    }

    public override void Update()
    {
        base.Update();

        if (attackEndTriggerCalled)
        {
            if (boss.nextLargeAttack)
            {
                stateMachine.ChangeState(boss.b_fadeAwayState);
            }
            else
            {
                // Only a miss with no queued fade-away returns to idle.
                if (boss.hitPlayer)
                {
                    stateMachine.ChangeState(boss.b_fadeAwayState);
                    return;
                }
                stateMachine.ChangeState(boss.b_idleState);
            }
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        attackEndTriggerCalled = true;
    }
}
