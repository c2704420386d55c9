/*
 * Ground skill-two state: marks the boss as attacking while it runs and returns to c1_IdleState
 * when the animation ends. Exit clears the attacking and ready flags and counts one more
 * improvement.
 */
using UnityEngine;

public class C1_TheresaSkillTwoState : C1_TheresaGroundState
{
    public C1_TheresaSkillTwoState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Theresa boss) 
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
        boss.skillTwoReady = false;
        // Each finished use adds one, capped at maxImprovedTimes; with a cap of 3 the values go 0,
        // 1, 2, 3, 3.
        boss.currentImprovedTimes = Mathf.Min(boss.currentImprovedTimes + 1, boss.maxImprovedTimes);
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
