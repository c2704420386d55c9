/*
 * Ground skill-one state: marks the boss as attacking while it runs. On exit it clears that flag
 * and skillOneReady, so the skill must become ready again before reuse. It returns to c1_IdleState
 * when the animation ends.
 */
using UnityEngine;

public class C1_TheresaSkillOneState : C1_TheresaGroundState
{
    public C1_TheresaSkillOneState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Theresa boss) 
        : base(_enemyBase, _stateMachine, _animBoolName, boss)
    {
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        skillEndTriggerCalled = true;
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
        boss.skillOneReady = false;
    }

    public override void Update()
    {
        base.Update();
        if (skillEndTriggerCalled)
        {
            boss.stateMachine.ChangeState(boss.c1_IdleState);
        }
    }
}
