/*
 * Theresa death in stage C2: after the death animation's finish trigger, the next Update clears
 * the flag and starts FadeOut once.
 */
using UnityEngine;

public class C2_TheresaDeadState : EnemyState
{
    private Theresa boss;

    public C2_TheresaDeadState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Theresa boss)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.boss = boss;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        deadEndTriggerCalled = true;
    }

    public override void Update()
    {
        base.Update();

        if (deadEndTriggerCalled)
        {
            deadEndTriggerCalled = false;
            boss.StartCoroutine(boss.FadeOut());
        }
    }
}
