/*
 * After the base handling runs, raises the player's elemental mastery by the modifier, passes the
 * effect's cooldown value along with it, then puts this equipment effect into cooldown.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Natural Effect", menuName = "Data/Item Effect/Natural")]
public class NaturalEffect : ItemEffect
{
    public int elementalMasteryModifer;

    public override void ExecuteEffectOnPlayer(EquipmentEffectCooldownInfo _equipmentEffect, Player _player)
    {
        base.ExecuteEffectOnPlayer(_equipmentEffect, _player);
        player.playerStats.IncreaseStatByModifier(elementalMasteryModifer, _equipmentEffect.cooldown, player.playerStats.elementalMastery);

        _equipmentEffect.equipment.SetIntoCooldown(_equipmentEffect);
    }

}
