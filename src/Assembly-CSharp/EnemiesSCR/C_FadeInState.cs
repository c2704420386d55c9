/*
 * Fade-in state for the BlueFire boss. It waits for the fade-in animation's finish trigger. On the
 * next Update it goes to the dead state if the boss's stats mark it dead, and to its idle state
 * otherwise.
 */
using UnityEngine;

public class C_FadeInState : EnemyState
{
    BlueFire boss;
    bool fadeInEndTriggerCalled;
    public C_FadeInState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, BlueFire _boss) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }
    public override void Enter()
    {
        base.Enter();
        // Cleared on every entry, so a trigger left over from an earlier fade-in cannot end this
        // one at once.
        fadeInEndTriggerCalled = false;
    }
    public override void Update()
    {
        base.Update();
        if (!fadeInEndTriggerCalled)
        {
            return;
        }
        if (boss.stats.isDead)
        {
            stateMachine.ChangeState(boss.c_DeadState);
            return;
        }
        stateMachine.ChangeState(boss.c_IdleState);
    }
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        fadeInEndTriggerCalled = true;
    }
}
