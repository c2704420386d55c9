/*
 * Runs the second skill. Fade-away is blocked while it plays; on exit both skill-two index
 * counters reset to zero and fade-away is allowed again. When the animation ends, the boss moves
 * to B_FadeAwayState.
 */
using UnityEngine;

public class B_SkillTwoState : EnemyState
{
    private KuiLong boss;

    public B_SkillTwoState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, KuiLong _boss) 
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();
        boss.canFadeAway = false;
    }

    public override void Exit()
    {
        base.Exit();
        boss.skillTwoIndex = 0;
        boss.indexOfSkillTwoPosition = 0;
        boss.canFadeAway = true;
    }

    public override void Update()
    {
        base.Update();

        if (skillEndTriggerCalled)
        {
            stateMachine.ChangeState(boss.b_fadeAwayState);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        skillEndTriggerCalled = true;
    }
}
