/*
 * Holds the boss in the stun animation and blocks fade-away triggers meanwhile; when the animation
 * ends it goes to B_FadeAwayState. Exit starts the boss's BusyFor coroutine with 0 and "Stun",
 * clears relativeStunDir and re-enables fade-away.
 */
using UnityEngine;

public class B_StunState : EnemyState
{
    private KuiLong boss;

    public B_StunState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, KuiLong boss) 
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.boss = boss;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        // Uses the base state's deadEndTriggerCalled flag as its end marker.
        deadEndTriggerCalled = true;
    }

    public override void Enter()
    {
        base.Enter();
        boss.canFadeAway = false;
    }

    public override void Exit()
    {
        base.Exit();
        boss.StartCoroutine(boss.BusyFor(0, "Stun"));

        boss.relativeStunDir = 0;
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
}
