/*
 * Boss attack state for BlueFire: isAttacking is true from Enter to Exit. Once the attack
 * animation fires its finish trigger, the next Update switches to the boss's fade-away state.
 */
using UnityEngine;

public class C_AttackState : EnemyState
{
    BlueFire boss;

    public C_AttackState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, BlueFire _boss) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();



        boss.isAttacking = true;
    }

    public override void Exit()
    {
        base.Exit();

        boss.isAttacking = false;
    }

    public override void Update()
    {
        base.Update();

        if (attackEndTriggerCalled)
        {
            stateMachine.ChangeState(boss.c_FadeAwayState);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        // This flag is read on the next Update, and Enter resets it on each new attack.
        attackEndTriggerCalled = true;
    }
}
