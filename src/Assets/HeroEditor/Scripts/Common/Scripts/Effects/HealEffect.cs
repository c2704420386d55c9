/*
 * Heals the player by a fraction of max health, and starts the equipment cooldown only when the
 * heal call reports success.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Heal Effect", menuName = "Data/Item Effect/Flask/Heal")]
public class HealEffect : ItemEffect
{
    [Range(0f,1f)]
    [SerializeField] float treatmentDosePercent;

    public override void ExecuteEffectOnEnemy(EquipmentEffectCooldownInfo _equipmentEffect, System.Collections.Generic.List<Enemy> _enemies)
    {
        base.ExecuteEffectOnEnemy(_equipmentEffect, _enemies);
    }

    public override void ExecuteEffectOnPlayer(EquipmentEffectCooldownInfo _equipmentEffect, Player _player)
    {
        base.ExecuteEffectOnPlayer(_equipmentEffect, _player);

        // For example, 0.25 with max health 150 gives 37.5, rounded up to 38. Because of Ceiling,
        // any dose above zero heals at least 1 when max health is positive.
        if (player.playerStats.IncreaseHealthBy((int)Math.Ceiling(treatmentDosePercent * player.playerStats.maxHealth.GetValue())))
        {
            _equipmentEffect.equipment.SetIntoCooldown(_equipmentEffect);
        }
    }
}
