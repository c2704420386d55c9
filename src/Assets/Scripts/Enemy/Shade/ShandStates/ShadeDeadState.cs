/*
 * Shade death. It closes the counter-attack window before the base entry, stops the body and frees
 * its spawn slot in Theresa's table. It starts FadeOut once the death animation finishes.
 */
using UnityEngine;

public class ShadeDeadState : EnemyState
{
    private Shade elite;

    public ShadeDeadState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Shade elite)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.elite = elite;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        deadEndTriggerCalled = true;
    }

    public override void Enter()
    {
        elite.CloseCounterAttackWindow();
        base.Enter();
        elite.SetVelocity(0, 0);

        // 释放生成位置
        elite.theresa.shadeGenerateTansformUsed[elite.transformIndex] = false;
    }

    public override void Update()
    {
        base.Update();

        if (deadEndTriggerCalled)
        {
            // Reset first, so each finish trigger starts only one FadeOut coroutine.
            deadEndTriggerCalled = false;
            elite.StartCoroutine(elite.FadeOut());
        }
    }
}
