/*
 * Passes the blue fire's animation-finish, strike and cooldown events straight to the shared enemy
 * handlers and adds no behaviour of its own.
 */
using UnityEngine;

public class BlueFireAnimationTriggers : EnemeyAnimationTriggers
{
    BlueFire blueFire => GetComponentInParent<BlueFire>();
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
}
