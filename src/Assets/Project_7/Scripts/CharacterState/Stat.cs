/*
 * Computes a stat as base plus the sum of modifiers, times the product of multipliers, rounded up.
 * Every mutator withdraws the stat's current value from NaturalManager before the change and
 * re-adds it after, but only for ElementalMastery stats, so the manager's total tracks the new
 * value. Each change then refreshes every stat slot in the inventory UI and raises onValueChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum StatType
{
    Damage,
    MaxHealth,

    Defense,
    MagicResistance,

    CriticalChance, // 暴击几率
    CriticalPower, // 暴击倍率

    PhysicalDamageReduction, // 物理伤害减免
    MagicalDamageReduction, // 魔法伤害减免

    PhysicsDamageIncrease, // 物理伤害增加
    MagicDamageIncrease, // 魔法伤害增加

    PhysicsAvoidance, // 物理闪避
    MagicAvoidance, // 魔法闪避

    Fragility,

    ElementalMastery
}
[Serializable]
public class Stat
{
    [SerializeField] private int baseValue;
    public StatType statType;

    public List<int> modifiers;
    public List<float> multipliers;

    public Action onValueChanged;

    private void AddElementalMastery()
    {
        if (statType == StatType.ElementalMastery)
        {
            NaturalManager.instance.AddElementalMastery(GetValue());
        }
    }

    private void RemoveElementalMastery()
    {
        if (statType == StatType.ElementalMastery)
        {
            NaturalManager.instance.RemoveElementalMastery(GetValue());
        }
    }

    public void UpdateStatValueUI()
    {
        foreach (StatSlot_UI item in Inventory.instance.GetStatSlot())
        {
            item.UpdateStatValueUI();
        }
    }

    public int GetValue()
    {
        // Example: base 10, modifiers [5], multipliers [1.5] gives 15 × 1.5 = 22.5, which returns
        // 23; a negative result such as -2.5 rounds toward zero, to -2.
        float finalValue = baseValue;
        foreach (int modifier in modifiers)
        {
            finalValue += modifier;
        }

        foreach (float multiplier in multipliers)
        {
            finalValue *= multiplier;
        }

        return (int)Math.Ceiling(finalValue);
    }

    public void AddModifier(int _modifier)
    {
        // Removal must happen before the list changes, so the manager subtracts the old value
        // rather than the new one.
        RemoveElementalMastery();
        modifiers.Add(_modifier);
        AddElementalMastery();
        UpdateStatValueUI();

        onValueChanged?.Invoke();
    }

    public void RemoveModifier(int _modifier)
    {
        RemoveElementalMastery();
        // List.Remove drops only the first matching entry; if none matches, the list is unchanged
        // but the UI refresh and event still run.
        modifiers.Remove(_modifier);
        AddElementalMastery();
        UpdateStatValueUI();

        onValueChanged?.Invoke();
    }
    public void AddMultiplier(float _multiplier)
    {
        RemoveElementalMastery();

        multipliers.Add(_multiplier);
        AddElementalMastery();
        UpdateStatValueUI();

        onValueChanged?.Invoke();
    }
    public void RemoveMultiplier(float _multiplier)
    {
        RemoveElementalMastery();
        multipliers.Remove(_multiplier);
        AddElementalMastery();
        UpdateStatValueUI();

        onValueChanged?.Invoke();
    }
    public void SetDefaultValue(int _value)
    {
        RemoveElementalMastery();
        baseValue = _value;

        AddElementalMastery();
        UpdateStatValueUI();

        onValueChanged?.Invoke();
    }
    /// <summary>
    /// Leaves baseValue untouched, so afterwards GetValue returns just the base.
    /// </summary>
    public void ClearAll()
    {
        RemoveElementalMastery();

        modifiers.Clear();
        multipliers.Clear();

        AddElementalMastery();
        UpdateStatValueUI();

        onValueChanged?.Invoke();

    }

    public int GetBaseValue()
    {
        return baseValue;
    }
}
