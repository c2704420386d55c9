/*
 * Serializable record pairing an equipment item and one of its effects with a cooldown.
 */
using System;

[Serializable]
public struct EquipmentEffectCooldownInfo
{
    public ItemDataEquipment equipment;
    public ItemEffect itemEffect;
    public float cooldown;
}
