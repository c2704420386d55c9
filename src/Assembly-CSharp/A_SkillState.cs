/*
 * Plays the KuiLong boss's first-phase skill: it waits for the animation's finish event, returns
 * to idle and clears the ready flag on the way out.
 */
using UnityEngine;

public class A_SkillState : EnemyState
{
    private KuiLong boss;
    public A_SkillState(Enemy _bossBase, EnemyStateMachine _stateMachine, string animBoolName, KuiLong _boss) : base(_bossBase, _stateMachine, animBoolName)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Exit()
    {
        base.Exit();
        // Clearing readiness on exit keeps the idle state from re-entering the skill on its next
        // update until the flag is set true again.
        boss.a_SkillReady = false;
    }

    public override void Update()
    {
        base.Update();

        if (skillEndTriggerCalled)
        {
            stateMachine.ChangeState(boss.a_idleState);
            return;
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        // Animation finish event sets this flag, and the next Update sees it and returns to idle.
        skillEndTriggerCalled = true;
    }
}
