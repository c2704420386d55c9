/*
 * Spawns an ice-fire object at the player when the player's dash skill has dashFastAttack set. It
 * hands the object the player stats and facing direction, and starts the cooldown only in that
 * case. Enemy execution adds nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "IceFire Effect", menuName = "Data/Item Effect/Weapon/IceFire")]
public class IceFireEffect : ItemEffect
{
    [SerializeField] GameObject iceFirePrefab;

    public override void ExecuteEffectOnEnemy(EquipmentEffectCooldownInfo _equipmentEffect, List<Enemy> _enemies)
    {
        base.ExecuteEffectOnEnemy(_equipmentEffect, _enemies);
    }

    public override void ExecuteEffectOnPlayer(EquipmentEffectCooldownInfo _equipmentEffect, Player _player)
    {
        base.ExecuteEffectOnPlayer(_equipmentEffect, _player);
        if (_player.skill.dash.dashFastAttack)
        {
            GameObject icefire = GameObject.Instantiate(iceFirePrefab, _player.transform.position, Quaternion.identity);
            // The stats come from the PlayerManager player, while position and facing come from
            // the _player argument.
            icefire.GetComponent<IceFire_Controller>().SetUpIceFire(player.playerStats, _player.facingRight);

            _equipmentEffect.equipment.SetIntoCooldown(_equipmentEffect);
        }

    }
}
