/*
 * Singleton that counts down cooldowns for equipment effects, keyed by the pair of equipment and
 * effect. Update subtracts frame time from each entry and drops entries that reach zero, so an
 * entry in the list means its effect is still cooling.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectCoolDownManager : MonoBehaviour
{
    public static EffectCoolDownManager instance;
    [SerializeField] private List<EquipmentEffectCooldownInfo> cooldowns = new();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(instance.gameObject);
            instance = this;
        }
    }

    private void Update()
    {
        List<EquipmentEffectCooldownInfo> cooldownsToRemove = new();

        for (int i = 0; i < cooldowns.Count; i++)
        {
            EquipmentEffectCooldownInfo cooldownInfo = cooldowns[i];

            cooldownInfo.cooldown -= Time.deltaTime;

            if (cooldownInfo.cooldown <= 0)
            {
                cooldownsToRemove.Add(cooldownInfo);
            }

            // Writing the element back keeps the decremented value in the list.
            cooldowns[i] = cooldownInfo;
        }

        // Expired entries are removed after the loop, so the list is not changed while it is being
        // indexed.
        foreach (EquipmentEffectCooldownInfo cooldownToRemove in
            cooldownsToRemove)
        {
            cooldowns.Remove(cooldownToRemove);
        }
    }

    //*
    // 开始冷却
    //*
    public void StartCooldown(EquipmentEffectCooldownInfo equipmentEffect)
    {
        // A pair that is already cooling is left untouched, so calling again does not restart its
        // timer.
        if (!cooldowns.Exists(info => info.equipment == equipmentEffect.equipment &&
                                      info.itemEffect == equipmentEffect.itemEffect))
        {
            cooldowns.Add(equipmentEffect);
        }
    }

    //*
    // 判断技能冷却完成
    //*
    public bool IsCooldownComplete(EquipmentEffectCooldownInfo equipmentEffect)
    {
        EquipmentEffectCooldownInfo info = cooldowns.Find(info => info.equipment == equipmentEffect.equipment
                                                                  && info.itemEffect == equipmentEffect.itemEffect);

        // When nothing matches, Find yields a default whose equipment is null, and that counts as
        // complete, as does a remaining time of zero or less.
        return info.equipment == null || info.cooldown <= 0;
    }

    //*
    // 移除冷却
    //*
    public void RemoveCooldown(ItemDataEquipment equipment, ItemEffect itemEffect)
    {
        EquipmentEffectCooldownInfo info = cooldowns.Find(info => info.equipment == equipment
                                                                  && info.itemEffect ==
                                                                  itemEffect);
        cooldowns.Remove(info);
    }
}
