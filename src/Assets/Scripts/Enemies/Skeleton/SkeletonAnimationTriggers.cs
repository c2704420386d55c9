/*
 * Forwards each animation event unchanged to the base enemy handlers, including opening and
 * closing the counter-attack window, so the skeleton behaves exactly as the shared defaults.
 */
using UnityEngine;

public class SkeletonAnimationTriggers : EnemeyAnimationTriggers
{
    protected override void AnimationTrigger()
    {
        base.AnimationTrigger();
    }

    protected override void AttackCome2CoolDown()
    {
        base.AttackCome2CoolDown();
    }

    protected override void AttackTrigger()
    {
        base.AttackTrigger();
    }

    protected override void CloseCounterAttackWindow()
    {
        base.CloseCounterAttackWindow();
    }

    protected override void OpenCounterAttackWindow()
    {
        base.OpenCounterAttackWindow();
    }


}
