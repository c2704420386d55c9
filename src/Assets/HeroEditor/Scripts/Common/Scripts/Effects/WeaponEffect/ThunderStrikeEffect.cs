/*
 * Spawns one thunder-strike object at each given enemy's position, gives each the player stats,
 * then starts the equipment cooldown. Player execution adds nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Thunder Strike Effect", menuName = "Data/Item Effect/Weapon/Thunder Strike")]
public class ThunderStrikeEffect : ItemEffect
{
    [SerializeField] GameObject thunderStrikePrefab;

    public override void ExecuteEffectOnEnemy(EquipmentEffectCooldownInfo _equipmentEffect, List<Enemy> _enemies)
    {
        base.ExecuteEffectOnEnemy(_equipmentEffect, _enemies);

        foreach (var __enemy in _enemies)
        {
            GameObject thunderStrike = GameObject.Instantiate(thunderStrikePrefab, __enemy.transform.position, Quaternion.identity);

            thunderStrike.GetComponent<ThunderStrike_Controller>().SetUpThunderStrike(player.playerStats);


        }

        // The cooldown starts after the loop even when _enemies is empty, so an empty list still
        // uses up the effect.
        _equipmentEffect.equipment.SetIntoCooldown(_equipmentEffect);

    }
    public override void ExecuteEffectOnPlayer(EquipmentEffectCooldownInfo _equipmentEffect, Player _player)
    {
        base.ExecuteEffectOnPlayer(_equipmentEffect, _player);
    }

}
