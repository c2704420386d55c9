/*
 * Applies a timed stat buff from equipment. On player execution it looks up the stat for buffType,
 * stops any buff this asset last started, starts a new one adding bufferModifier for buffDuration,
 * and puts the equipment into cooldown. TurnOffEffect stops the remembered buff. The coroutine
 * handle is a field of the ScriptableObject asset, so every holder of the same asset shares it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Buff Effect", menuName = "Data/Item Effect/Buff")]
public class BuffEffect : ItemEffect
{
    [SerializeField] StatType buffType;
    [SerializeField] int bufferModifier;
    [SerializeField] float buffDuration;

    /// <summary>
    /// Handle of the most recent buff this asset started. It is passed back with the same modifier
    /// when a repeat or a turn-off stops it.
    /// </summary>
    Coroutine buffCoroutine;

    public override void ExecuteEffectOnEnemy(EquipmentEffectCooldownInfo _equipmentEffect, System.Collections.Generic.List<Enemy> _enemies)
    {
        base.ExecuteEffectOnEnemy(_equipmentEffect, _enemies);
    }

    public override void ExecuteEffectOnPlayer(EquipmentEffectCooldownInfo _equipmentEffect, Player _player)
    {
        base.ExecuteEffectOnPlayer(_equipmentEffect, _player);

        Stat statToModify = player.playerStats.GetStat2Modify(buffType);
        if (statToModify != null)
        {
            // Triggering again restarts the buff rather than stacking it: the running buff is
            // stopped before the new one starts.
            if (buffCoroutine != null)
            {
                _player.playerStats.StopModifyBuffCoroutine(buffCoroutine, bufferModifier, statToModify);
            }
            buffCoroutine = _player.playerStats.IncreaseStatByModifier(bufferModifier, buffDuration, statToModify);
        }

        // The cooldown starts even when the stat lookup returns null.
        _equipmentEffect.equipment.SetIntoCooldown(_equipmentEffect);
    }

    public override void TurnOnEffect(EquipmentEffectCooldownInfo _equipmentEffect)
    {
        base.TurnOnEffect(_equipmentEffect);
    }

    public override void TurnOffEffect(EquipmentEffectCooldownInfo _equipmentEffect)
    {
        base.TurnOffEffect(_equipmentEffect);

        Stat statToModify = player.playerStats.GetStat2Modify(buffType);
        if (statToModify != null)
        {
            if (buffCoroutine != null)
            {
                player.playerStats.StopModifyBuffCoroutine(buffCoroutine, bufferModifier, statToModify);
            }
        }
    }
  
}
