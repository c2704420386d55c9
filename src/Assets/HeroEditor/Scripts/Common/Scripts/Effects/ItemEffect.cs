/*
 * Base ScriptableObject for equipment effects. Subclasses override the four empty virtual hooks,
 * and the player property reads the current player from PlayerManager.instance, not from the
 * argument passed in.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemEffect : ScriptableObject
{
    [TextArea]
    public string effectDescription;

    protected Player player
    {
        get
        {
            return PlayerManager.instance.player;
        }
    }

    public virtual void ExecuteEffectOnPlayer(EquipmentEffectCooldownInfo _equipmentEffect, Player _player)
    {
        
    }
    public virtual void ExecuteEffectOnEnemy(EquipmentEffectCooldownInfo _equipmentEffect, List<Enemy> _enemies)
    {
        
    }
    public virtual void TurnOnEffect(EquipmentEffectCooldownInfo _equipmentEffect)
    {

    }

    public virtual void TurnOffEffect(EquipmentEffectCooldownInfo _equipmentEffect)
    {

    }

}
