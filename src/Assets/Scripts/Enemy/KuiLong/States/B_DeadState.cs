/*
 * Handles the B-phase death animation. Entering blocks fade-away triggers and clears all ailments
 * on the stats; leaving restores canFadeAway. When the animation ends it moves to B_FadeAwayState,
 * which destroys the boss because the stats report it dead.
 */
using UnityEngine;

public class B_DeadState : EnemyState
{
    private KuiLong boss;
    public B_DeadState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, KuiLong _boss) 
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();
        boss.canFadeAway = false;
        boss.kuiLongStats.FreeOfAllAilments(true);
    }

    public override void Exit()
    {
        base.Exit();
        boss.canFadeAway = true;
    }

    public override void Update()
    {
        base.Update();
        if (deadEndTriggerCalled)
        {
            stateMachine.ChangeState(boss.b_fadeAwayState);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        deadEndTriggerCalled = true;
    }
}
