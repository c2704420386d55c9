/*
 * Applies the natural manager's frozen, thundered or fired boom damage to the crystal's target.
 * Each handler uses that element's own damage kind and rate, with no damage type.
 */
using UnityEngine;

public class CrystalAnimationTriggers : MonoBehaviour
{
    CryStal_Skill_Controller crystal => GetComponentInParent<CryStal_Skill_Controller>();
    private void ApplyFrozenBoomDamge()
    {
        // A crystal that collided with the ground deals no boom damage, and the same check guards
        // all three handlers.
        if (crystal.groundCollision) return;
        NaturalManager.instance.naturalStats.ConductControlAndDamage(crystal.target.stats,
         NaturalManager.instance.frozenDamageKind, NaturalManager.instance.frozenRate, DamageType.None);
    }
    private void ApplyThunderedBoomDamage()
    {
        if (crystal.groundCollision) return;
        NaturalManager.instance.naturalStats.ConductControlAndDamage(crystal.target.stats,
          NaturalManager.instance.thunderedDamageKind, NaturalManager.instance.thunderedRate, DamageType.None);
    }

    private void ApplyFiredBoomDamage()
    {
        if (crystal.groundCollision) return;
        NaturalManager.instance.naturalStats.ConductControlAndDamage(crystal.target.stats,
          NaturalManager.instance.firedDamageKind, NaturalManager.instance.firedRate, DamageType.None);

    }

}
