/*
 * Death state of the BlueFire boss: entering clears every ailment, the animation-finish trigger
 * sets a flag, and the next Update hands the boss to its fade-away state.
 */
using UnityEngine;

public class C_DeadState : EnemyState
{
    BlueFire boss;
    public C_DeadState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, BlueFire _boss) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }
    public override void Enter()
    {
        base.Enter();
        boss.stats.FreeOfAllAilments(true);
    }
    public override void Exit() 
    {
        base.Exit();
        // Leaving this state lowers the kuiLong count of live blue fires by one.
        boss.kuiLong.currentBlueFireNumber--;
    }
    public override void Update() 
    {
        base.Update();
        if (deadEndTriggerCalled)
        {
            stateMachine.ChangeState(boss.c_FadeAwayState);
            return;
        }
    }
    public override void AnimationFinishTrigger() 
    {
        base.AnimationFinishTrigger();
        deadEndTriggerCalled = true;
    }
}
