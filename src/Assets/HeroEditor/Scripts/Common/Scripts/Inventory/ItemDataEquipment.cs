/*
 * Defines an equipment asset: its slot type, flat stat modifiers, cooldown-bound item effects and
 * crafting materials. AddModifiers and RemoveModifiers apply and withdraw every non-zero modifier
 * on the matching stat of the player's PlayerStats, so they must come in pairs over unchanged
 * field values. Inventory calls them on equip and unequip, together with TurnOnEffect and
 * TurnOffEffect. ExecuteItemEffect fires effects only once EffectCoolDownManager reports their
 * cooldown done, and GetEffectDescription renders the same modifiers as tooltip text in sb.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Item Data", menuName = "Data/Equipment")]
public class ItemDataEquipment : ItemData
{
    /// <summary>
    /// Inventory allows one equipped piece per type, so equipping another of the same type sends
    /// this one back to the stash.
    /// </summary>
    public EquipmentType equipmentType;

    [Header("Item Effect")]
    public EquipmentEffectCooldownInfo[] equipmentEffect;

    [Header("Major info")]
    public int damageModider;
    public int maxHealthModider;
    public int criticalChanceModider;
    public int criticalPowerModider;

    [Header("Physics info")]
    public int defenseModider;
    public int physicalDamageReductionModider;
    public int physicsDamageIncreaseModider;
    public int physicsAvoidanceModider;
    [Header("Magic info")]
    public int magicResistanceModider;
    public int magicalDamageReductionModider;
    public int magicDamageIncreaseModider;
    public int magicAvoidanceModider;

    [Header("Natural info")]
    public int elementalMastery;

    [Header("Craft requirements")]
    public List<InventoryItem> craftingMaterials;

    public void AddModifiers()
    {
        PlayerStats playerStats = PlayerManager.instance.player.GetComponent<PlayerStats>();

        // RemoveModifiers tests the same fields, so a value changed while the piece is worn would
        // make the removal no longer match what was added here.
        if(damageModider != 0)
        {
            playerStats.damage.AddModifier(damageModider);
        }
        if (maxHealthModider != 0)
        {
            playerStats.maxHealth.AddModifier(maxHealthModider);
        }
        if (defenseModider != 0)
        {
            playerStats.defense.AddModifier(defenseModider);
        }
        if (magicResistanceModider != 0)
        {
            playerStats.magicResistance.AddModifier(magicResistanceModider);
        }
        if (criticalChanceModider != 0)
        {
            playerStats.criticalChance.AddModifier(criticalChanceModider);
        }
        if (criticalPowerModider != 0)
        {
            playerStats.criticalPower.AddModifier(criticalPowerModider);
        }
        if (physicalDamageReductionModider != 0)
        {
            playerStats.physicalDamageReduction.AddModifier(physicalDamageReductionModider);
        }
        if (magicalDamageReductionModider != 0)
        {
            playerStats.magicalDamageReduction.AddModifier(magicalDamageReductionModider);
        }
        if (physicsDamageIncreaseModider != 0)
        {
            playerStats.physicsDamageIncrease.AddModifier(physicsDamageIncreaseModider);
        }
        if (magicDamageIncreaseModider != 0)
        {
            playerStats.magicDamageIncrease.AddModifier(magicDamageIncreaseModider);
        }
        if (physicsAvoidanceModider != 0)
        {
            playerStats.physicsAvoidance.AddModifier(physicsAvoidanceModider);
        }
        if (magicAvoidanceModider != 0)
        {
            playerStats.magicAvoidance.AddModifier(magicAvoidanceModider);
        }
        if (elementalMastery != 0)
        {
            playerStats.elementalMastery.AddModifier(elementalMastery);
        }
    }

    public void RemoveModifiers()
    {
        PlayerStats playerStats = PlayerManager.instance.player.GetComponent<PlayerStats>();

        if (damageModider != 0)
        {
            playerStats.damage.RemoveModifier(damageModider);
        }
        if (maxHealthModider != 0)
        {
            playerStats.maxHealth.RemoveModifier(maxHealthModider);
        }
        if (defenseModider != 0)
        {
            playerStats.defense.RemoveModifier(defenseModider);
        }
        if (magicResistanceModider != 0)
        {
            playerStats.magicResistance.RemoveModifier(magicResistanceModider);
        }
        if (criticalChanceModider != 0)
        {
            playerStats.criticalChance.RemoveModifier(criticalChanceModider);
        }
        if (criticalPowerModider != 0)
        {
            playerStats.criticalPower.RemoveModifier(criticalPowerModider);
        }
        if (physicalDamageReductionModider != 0)
        {
            playerStats.physicalDamageReduction.RemoveModifier(physicalDamageReductionModider);
        }
        if (magicalDamageReductionModider != 0)
        {
            playerStats.magicalDamageReduction.RemoveModifier(magicalDamageReductionModider);
        }
        if (physicsDamageIncreaseModider != 0)
        {
            playerStats.physicsDamageIncrease.RemoveModifier(physicsDamageIncreaseModider);
        }
        if (magicDamageIncreaseModider != 0)
        {
            playerStats.magicDamageIncrease.RemoveModifier(magicDamageIncreaseModider);
        }
        if (physicsAvoidanceModider != 0)
        {
            playerStats.physicsAvoidance.RemoveModifier(physicsAvoidanceModider);
        }
        if (magicAvoidanceModider != 0)
        {
            playerStats.magicAvoidance.RemoveModifier(magicAvoidanceModider);
        }

        if (elementalMastery != 0)
        {
            playerStats.elementalMastery.RemoveModifier(elementalMastery);
        }

        // Lowering max health can leave current health above it; e.g. max falls from 100 to 80
        // with current at 95, so health is decreased by 15 to land on 80.
        if(playerStats.currentHealth > playerStats.maxHealth.GetValue())
        {
            playerStats.DecreaseHealthBy(playerStats.currentHealth - playerStats.maxHealth.GetValue());
        }
    }

    /// <summary>
    /// model picks the target: "Player" or "Enemy" runs one side, "Both" runs player then enemy,
    /// and any other string does nothing. Effects still cooling down are skipped; starting the
    /// cooldown is left to each effect, which calls SetIntoCooldown.
    /// </summary>
    public void ExecuteItemEffect(string model,Player _player,List<Enemy> _enemies)
    {
        foreach (EquipmentEffectCooldownInfo _equipmentEffect in equipmentEffect)
        {
            if (IsCooldownComplete(_equipmentEffect))
            {
                if (model == "Player" )
                    _equipmentEffect.itemEffect.ExecuteEffectOnPlayer(_equipmentEffect,_player);
                else if (model == "Enemy")
                    _equipmentEffect.itemEffect.ExecuteEffectOnEnemy(_equipmentEffect, _enemies);
                else if (model == "Both")
                {
                    _equipmentEffect.itemEffect.ExecuteEffectOnPlayer(_equipmentEffect, _player);
                    _equipmentEffect.itemEffect.ExecuteEffectOnEnemy(_equipmentEffect, _enemies);
                }

            }
        }
    }

    /// <summary>
    /// Delegates to the EffectCoolDownManager singleton, which holds the timing state for each
    /// effect entry.
    /// </summary>
    public bool IsCooldownComplete(EquipmentEffectCooldownInfo equipmentEffect)
    {
        return EffectCoolDownManager.instance.IsCooldownComplete(equipmentEffect);
    }

    public void SetIntoCooldown(EquipmentEffectCooldownInfo equipmentEffect)
    {
        EffectCoolDownManager.instance.StartCooldown(equipmentEffect);
    }

    /// <summary>
    /// Each effect receives its own cooldown info entry, so one ItemEffect asset can be shared by
    /// several equipment pieces.
    /// </summary>
    public virtual void TurnOnEffect()
    {
        foreach(var __effect in equipmentEffect)
        {
            __effect.itemEffect.TurnOnEffect(__effect);
        }
    }

    public virtual void TurnOffEffect()
    {
        foreach (var __effect in equipmentEffect)
        {
            __effect.itemEffect.TurnOffEffect(__effect);
        }
    }

    /// <summary>
    /// Output lists the non-zero modifiers one per line, then a blank line, then each non-empty
    /// special-effect description, or a placeholder line when none has text.
    /// </summary>
    public override string GetEffectDescription()
    {
        sb.Length = 0; // Clea 【每次打开道具面板都会append一次， 所以在这里new/clear一次】

        AddItemDescription(damageModider, "Damage");
        AddItemDescription(maxHealthModider, "Max Health");
        AddItemDescription(criticalChanceModider, "Critical Chance");
        AddItemDescription(criticalPowerModider, "Critical Power");
        AddItemDescription(defenseModider, "Defense");
        AddItemDescription(physicalDamageReductionModider, "Physical Mitigation");
        AddItemDescription(physicsDamageIncreaseModider, "Physical Boost");
        AddItemDescription(physicsAvoidanceModider, "Physical Avoidance");
        AddItemDescription(magicResistanceModider, "Magic Resistance");
        AddItemDescription(magicalDamageReductionModider, "Magical Mitigation");
        AddItemDescription(magicDamageIncreaseModider, "Magic Boost");
        AddItemDescription(magicAvoidanceModider, "Magic Avoidance");
        AddItemDescription(elementalMastery, "Elemental Mastery");

        sb.AppendLine();

        bool haveSpecialEffect = false;
        // Only effects whose description has text count; an effect with empty text neither prints
        // nor sets haveSpecialEffect.
        for(int i = 0; i< equipmentEffect.Length;i++)
        {
            if (equipmentEffect[i].itemEffect.effectDescription.Length > 0 )
            {
                sb.AppendLine();
                sb.Append("Special Effect: " + equipmentEffect[i].itemEffect.effectDescription);
                sb.AppendLine();

                haveSpecialEffect = true;
            }
        }
        
        if(!haveSpecialEffect)
        {
            sb.AppendLine();
            sb.Append("None...Special Effects...");
            sb.AppendLine();
        }

        return sb.ToString();

    }

    /// <summary>
    /// Puts a line break before every entry but the first, since sb was emptied before the first
    /// call, and signs positives: 5 gives "+5 Damage" and -3 gives "-3 Damage".
    /// </summary>
    private void AddItemDescription(int value, string name)
    {
        if(value !=0)
        {
            if(sb.Length >0)
            {
                sb.AppendLine();
            }

            if(value > 0)
            {
                sb.Append("+" + value +" " + name);
            }
            else
            {
                sb.Append(value + " " + name);
            }
        }
    }  

}
