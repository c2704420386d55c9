/*
 * Shade entrance: it plays the start animation and moves to idle on the Update after the
 * animation's finish trigger.
 */
using UnityEngine;

public class ShadeStartState : EnemyState
{
    private Shade elite;
    private bool startEndTriggerCalled;

    public ShadeStartState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Shade elite)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.elite = elite;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        startEndTriggerCalled = true;
    }

    public override void Enter()
    {
        base.Enter();
        // Cleared on entry, so a trigger from an earlier entrance cannot skip this one.
        startEndTriggerCalled = false;
    }

    public override void Update()
    {
        base.Update();

        // 出场结束
        if (startEndTriggerCalled)
        {
            elite.stateMachine.ChangeState(elite.idleState);
        }
    }
}
