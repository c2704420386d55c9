// The managers every level holds, and the item assets they know (a registry the levels extend).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Managers
{
    /// <summary>
    /// Level.Build runs this after UIBuilder.Build and before PlayerBuilder.Build. That order
    /// matters: the skill slots and slot parents read here must already be on the level, and
    /// PlayerBuilder reads _level.managers and _level.itemPrefab, which are set here.
    /// </summary>
    public static void Build(Level _level)
    {
        // The root is stored on the level because PlayerBuilder finds PlayerManager and
        // SkillManager under it with GetComponentInChildren.
        var root = _level.managers = B.Obj("Managers");
        B.Add<SaveManager>(B.Obj("SaveManager", root), ("encryptData", false));

        // The lost soul is built as a scene object and then passed to B.Prefab, and the result
        // becomes GameManager's lostSoulPrefab.
        var soul = B.Obj("LostSoul");
        B.Renderer(soul);
        B.Add<SoulController>(soul, ("boxCollider", B.Box(soul, 1, 1.5f, true)), ("colorLosingSpeed", 1f));
        B.Add<GameManager>(B.Obj("GameManager", root), ("lostSoulPrefab", B.Prefab(soul)));
        B.Add<PlayerManager>(B.Obj("PlayerManager", root), ("playerImage", B.Sprite("PlayerImage")), ("signs", new List<Sign>()));

        // Every index picked below must stay under the 32 sfx sources that Audio creates.
        var audio = MainMenuScene.Audio(B.Obj("AudioManager", root));
        foreach (int i in new[] { 5, 6, 18 }) ((AudioSource[])B.Get(audio, "sfxs"))[i].loop = true;   // footsteps and wall slide loop
        B.Add<EnemyManager>(B.Obj("EnemyManager", root), ("currentEnemies", new List<Enemy>()), ("enemies", new List<Enemy>()),
            ("currentEnemyIds", new List<string>()), ("enemyIds", new List<string>()));

        // Skills looks up _level.skillSlots by name, so it has to run after UIBuilder.Build has
        // filled that dictionary.
        Skills(_level, B.Obj("SkillManager", root));

        // The flask is made first, so it becomes the first entry of both _level.items and
        // _level.startItems. Its single heal effect carries a cooldown of 5.
        var flask = Equipment(_level, "Flask", EquipmentType.Flask, 5, B.Asset<HealEffect>("Heal Effect",
            ("treatmentDosePercent", 0.3f), ("effectDescription", "Heals 30% of max health.")));
        B.Set(flask, ("itemCost", 100), ("itemDescription", "A flask of healing water."));
        _level.startItems.Add(new InventoryItem(flask));
        // Props.Items adds the rest of the item assets. It runs before the Inventory is made, so
        // _level.items holds every item by the time it is handed over as itemDataBase.
        Props.Items(_level);
        // The pickup prefab is stored on the level here because PlayerBuilder (PlayerItemDrop) and
        // Props.Build (Ground, Chest) both use it later.
        _level.itemPrefab = ItemPrefab();
        B.Add<Inventory>(B.Obj("Inventory", root), ("currentEquipmentSlotParent", _level.currentEquipmentParent),
            ("equipmentStashSlotParent", _level.equipmentStashParent), ("materialStashSlotParent", _level.materialStashParent),
            ("statSlotParent", _level.statSlotParent), ("flaskCooldown", 5f), ("itemDataBase", _level.items),
            ("startThingsInPlayer", _level.startItems), ("loadedItems", new List<InventoryItem>()), ("loadedEquipment", new List<ItemDataEquipment>()));

        var nature = B.Obj("NaturalManager", root);
        // Through Stats, the NaturalManager's CharacterStats gets damage 40 and maxHealth 1, and
        // every other Stat gets 0.
        Stats(nature.AddComponent<CharacterStats>(), ("damage", 40), ("maxHealth", 1));
        B.Add<NaturalManager>(nature, ("frozenDamageKind", DamageKind.Magic), ("frozenRate", 0.5f), ("onceFrozenDuration", 2f),
            ("thunderedDamageKind", DamageKind.Magic), ("thunderedRate", 0.3f), ("onceThunderedDuration", 4f), ("generateThunderChance", 50f),
            ("firedDamageKind", DamageKind.Magic), ("firedRate", 0.4f), ("onceFiredDuration", 3f),
            ("meltDamageKind", DamageKind.Magic), ("meltRate", 1.5f), ("onceMeltStateDuration", 3f),
            ("superconductivityDamageKind", DamageKind.Magic), ("superconductivityRate", 1.2f), ("onceSuperconductivityStateDuration", 4f),
            ("overloadDamageKind", DamageKind.Magic), ("overloadRate", 1.8f), ("onceOverloadStateDuration", 3f));
        B.Obj("EffectCoolDownManager", root).AddComponent<EffectCoolDownManager>();
    }

    // the seven skills on one object, each unlock button at its skill-tree slot; PlayerBuilder adds the prefabs
    static void Skills(Level _level, GameObject _go)
    {
        // S is a plain dictionary indexer, so a skill name with no slot in skillSlots throws
        // KeyNotFoundException during the build.
        SkillTreeSlot_UI S(string _name) => _level.skillSlots[_name];
        _go.AddComponent<SkillManager>();
        B.Add<Skill_Dash>(_go, ("coolDown", 1f), ("damageKind", DamageKind.Physics), ("dashFastAttackRate", 1.3f), ("lastingWindow", 0.4f),
            ("unlockButtonOfRegular", S("Dash")), ("unlockButtonOfSwordTime", S("Sword Time Dash")), ("unlockButtonOfClone", S("Clone Dash")));
        B.Add<Skill_Clone>(_go, ("damageKind", DamageKind.Physics), ("cloneAttackUnlocked", true), ("cloneDuration", 3f), ("inheritPercentage", 0.5f), ("maxCloneNumber", 2),
            ("unlockedButtonOfMentalPower", S("Mental Power")));
        B.Add<Skill_SwordTime>(_go, ("damageKind", DamageKind.Physics), ("affectRangeRadius", 8f), ("pastStateDuration", 4f),
            ("unlockButtonOfFragile", S("Fragile")));
        B.Add<Skill_SwordThrow>(_go, ("coolDown", 3f), ("damageKind", DamageKind.Physics),
            ("unlockButtonOfWoodSword", S("Wood Sword")), ("unlockButtonOfIronSword", S("Iron Sword")), ("unlockButtonOfSteelSword", S("Steel Sword")),
            ("unlockButtonOfInfSword", S("Inf Sword")), ("unlockButtonOfLightingSword", S("Lighting Sword")), ("unlockButtonOfBounceSword", S("Bounce Sword")),
            ("swordGravity", 1.5f), ("launchDir", new Vector2(14, 14)), ("numberDots", 20), ("spaceBetweenDots", 0.07f), ("sensitivity", 2f),
            ("maxInfCombos", 5), ("infIncreaserate", 0.1f), ("infRate", 0.6f), ("decreaseLastingWindow", 3f),
            ("lightRate", 1.5f), ("lightAttackRate", 2f), ("freezeDuration", 1f),
            ("maxAmountBouncy", 4), ("bouncySpeed", 20f), ("bouncyReturnBaseRate", 0.5f), ("bouncyReturnIncreaseRate", 0.2f),
            ("bouncyBaseRate", 0.6f), ("bouncyIncreaseRate", 0.1f));
        B.Add<Skill_Blackhole>(_go, ("coolDown", 15f), ("damageKind", DamageKind.Physics), ("unlockButtonOfBlackhole", S("Blackhole")),
            ("maxSize", 10f), ("growSpeed", 2f), ("shrinkSpeed", 3f), ("amountOfAttacks", 4), ("cloneAttackCoolDown", 0.3f), ("cloneMoveRate", 1.5f),
            ("blackholeDamageBaseRate", 0.5f), ("inheritPercentage", 0.5f));
        // crystalRate has three entries, and PlayerBuilder later gives this component three
        // stacks, three false flags and three prefabs.
        B.Add<Skill_Crystal>(_go, ("coolDown", 2f), ("damageKind", DamageKind.Magic),
            ("unlockButtonOfFrozen", S("Frozen")), ("unlockButtonOfThundered", S("Thundered")), ("unlockButtonOfFired", S("Fired")),
            ("unlockButtonOfCrystalOre", S("Crystal Ore")), ("unlockButtonOfPureCrystal", S("Pure Crystal")), ("unlockButtonOfAncientCrystal", S("Ancient Crystal")),
            ("currentIndex", -1), ("trackingSpeed", 12f), ("targets", new List<Enemy>()), ("enemyCheckRadius", 12f),
            ("crystalBaseRate", 0.8f), ("crystalRate", new List<float> { 0.2f, 0.3f, 0.4f }),
            ("frozenColor", new Color(0.5f, 0.8f, 1f)), ("thunderedColor", new Color(0.8f, 0.6f, 1f)), ("firedColor", new Color(1f, 0.5f, 0.3f)));
        B.Add<Skill_Parry>(_go, ("coolDown", 3f), ("damageKind", DamageKind.Physics),
            ("unlockButtonOfWooden", S("Wooden Parry")), ("unlockButtonOfDurable", S("Durable Parry")), ("unlockButtonOfRoyal", S("Royal Parry")));
    }

    /// <summary>Every Stat of a CharacterStats as the inspector holds it: the given base values, the rest 0.</summary>
    public static T Stats<T>(T _stats, params (string stat, int value)[] _values) where T : CharacterStats
    {
        // Only public fields declared on CharacterStats or its bases with the exact type Stat are
        // visited, because the lookup uses typeof(CharacterStats) and not T. A Stat field declared
        // only in a subclass such as PlayerStats is left as it is.
        foreach (var f in typeof(CharacterStats).GetFields().Where(f => f.FieldType == typeof(Stat)))
        {
            // If no pair names the field, FirstOrDefault yields the default tuple, so the value is
            // 0. If a name appears twice, the first pair wins, and a name that matches no field is
            // never used.
            int v = _values.FirstOrDefault(x => x.stat == f.Name).value;
            // Each field gets its own new Stat with fresh modifier and multiplier lists, so no two
            // stats share a list.
            f.SetValue(_stats, B.Set(new Stat { modifiers = new List<int>(), multipliers = new List<float>() }, ("baseValue", v)));
        }
        return _stats;
    }

    /// <summary>An item asset, known to the level's Inventory (itemDataBase) by its id.</summary>
    public static T Item<T>(Level _level, string _name, params (string field, object value)[] _fields) where T : ItemData
    {
        // The id is the lower-cased name with spaces turned into underscores, so "Iron Ore"
        // becomes "iron_ore" and "Thunder Blade" becomes "thunder_blade". The icon is also looked
        // up by the name.
        var item = B.Asset<T>(_name, ("itemName", _name), ("itemId", _name.ToLowerInvariant().Replace(' ', '_')), ("icon", B.Sprite(_name)));
        _level.items.Add(item);
        // The item is added to the level's list before the caller's pairs are applied. Those pairs
        // come after the defaults, so they can replace itemName, itemId or icon.
        return B.Set(item, _fields);
    }

    /// <summary>Equipment of a type whose effects each point back at it, with the effects' cooldown.</summary>
    public static ItemDataEquipment Equipment(Level _level, string _name, EquipmentType _type, float _cooldown, params ItemEffect[] _effects)
    {
        var e = Item<ItemDataEquipment>(_level, _name, ("itemType", ItemType.Equipment), ("equipmentType", _type),
            ("craftingMaterials", new List<InventoryItem>()));
        // Every effect gets the same cooldown and a reference back to e. An empty effects array
        // gives an empty equipmentEffect array. This runs after Item returns because the lambda
        // needs e.
        e.equipmentEffect = _effects.Select(x => new EquipmentEffectCooldownInfo { equipment = e, itemEffect = x, cooldown = _cooldown }).ToArray();
        return e;
    }

    // an item lying in the world: it falls, lands, and is picked up on touch
    static GameObject ItemPrefab()
    {
        var go = B.Obj("Item Object");
        B.Box(go, 0.5f, 0.5f);
        B.Add<ItemObject>(go, ("rb", B.Body(go, 2)), ("spriteRenderer", B.Renderer(go)));
        var trigger = B.Obj("Trigger", go);
        B.Box(trigger, 1, 1, true);
        // The prefab has two boxes: the 0.5 by 0.5 box on the root and the 1 by 1 box on its
        // Trigger child, which holds the ItemObjectTrigger.
        B.Add<ItemObjectTrigger>(trigger, ("turnOffDuration", 0.8f));
        return B.Prefab(go);
    }
}
