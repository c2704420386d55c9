/*
 * Fade-in state for the KuiLong boss. After the fade-in animation's finish trigger, the next
 * Update picks one exit, checked in order: the dead state if the boss is dead, else a pending
 * large attack, else idle.
 */
using UnityEngine;

public class B_FadeInState : EnemyState
{
    private KuiLong boss;

    private bool fadeInEndTriggerCalled;

    public B_FadeInState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, KuiLong _boss)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();
        fadeInEndTriggerCalled = false;
    }

    public override void Update()
    {
        base.Update();
        if (!fadeInEndTriggerCalled)
        {
            return;
        }

        if (boss.stats.isDead)
        {
            stateMachine.ChangeState(boss.b_deadState);
        }
        else if (boss.nextLargeAttack)
        {
            // The flag is consumed here, so one request runs the large attack once and not again
            // after every later fade-in.
            boss.nextLargeAttack = false;
            stateMachine.ChangeState(boss.b_largeAttackState);
        }
        else
        {
            stateMachine.ChangeState(boss.b_idleState);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        fadeInEndTriggerCalled = true;
    }
}
