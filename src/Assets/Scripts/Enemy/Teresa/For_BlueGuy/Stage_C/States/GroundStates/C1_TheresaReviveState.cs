/*
 * Revive state for the Theresa boss. Entering frees it of all ailments and unlocks flipping only
 * long enough for SetTowardTressis to turn it, then locks flipping again. When the revive
 * animation ends, it moves on to c2_SkillState.
 */
using UnityEngine;

public class C1_TheresaReviveState : EnemyState
{
    private Theresa boss;

    public C1_TheresaReviveState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Theresa boss) 
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.boss = boss;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        reviveEndTriggerCalled = true;
    }

    public override void Enter()
    {
        base.Enter();
        boss.enemyStats.FreeOfAllAilments(true);
        // Flipping is allowed only around this call and stays locked afterwards.
        boss.canFlip = true;
        boss.SetTowardTressis();
        boss.canFlip = false;
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        if (reviveEndTriggerCalled)
        {
            stateMachine.ChangeState(boss.c2_SkillState);
        }
    }
}
