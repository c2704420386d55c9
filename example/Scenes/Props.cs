// What "Whispering Meadows" holds besides its ground and enemies: the item assets, items lying about, a chest,
// the villagers, the cat, the merchant and the background layers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Props
{
    /// <summary>
    /// Every placement in this class is measured from World.GroundTop through this constant.
    /// </summary>
    const float Top = World.GroundTop;

    /// <summary>The materials and equipment every level's Inventory knows, with the prefabs their effects make.</summary>
    public static void Items(Level _level)
    {
        var ore = Material(_level, "Iron Ore", 20, "A lump of iron from the eastern hills.");
        var shard = Material(_level, "Crystal Shard", 50, "A shard that still hums with thunder.");

        var blade = Gear(_level, "Thunder Blade", EquipmentType.Weapon, 400, "A blade forged around a crystal shard.", 2,
            B.Asset<ThunderStrikeEffect>("Thunder Strike Effect", ("thunderStrikePrefab", ThunderStrike()),
                ("effectDescription", "A hit calls down thunder on the enemy.")),
            ("damageModider", 20), ("criticalChanceModider", 5));
        // Equipment starts every item with an empty craftingMaterials list, and this line replaces
        // it with two Iron Ore and one Crystal Shard.
        blade.craftingMaterials = new List<InventoryItem> { Stack(ore, 2), Stack(shard, 1) };
        Gear(_level, "Frost Flame Sword", EquipmentType.Weapon, 300, "Ice on one edge, fire on the other.", 1,
            B.Asset<IceFireEffect>("Ice Fire Effect", ("iceFirePrefab", IceFire()),
                ("effectDescription", "An attack right after a dash sends out a wave of ice and fire.")),
            ("damageModider", 15));
        var armor = Gear(_level, "Vital Armor", EquipmentType.Armor, 250, "Armor that hardens when its wearer is hurt or healed.", 8,
            B.Asset<BuffEffect>("Defense Buff Effect", ("buffType", StatType.Defense), ("bufferModifier", 30), ("buffDuration", 5f),
                ("effectDescription", "A change of health raises defense by 30 for 5 seconds.")),
            ("maxHealthModider", 100), ("defenseModider", 10));
        armor.craftingMaterials = new List<InventoryItem> { Stack(ore, 3) };
        Gear(_level, "Nature Amulet", EquipmentType.Amulet, 200, "A charm of woven meadow grass.", 10,
            B.Asset<NaturalEffect>("Natural Effect", ("elementalMasteryModifer", 30),
                ("effectDescription", "A dash raises elemental mastery by 30.")),
            ("elementalMastery", 20));
        // Gear turns a null effect into an empty effect array, so the cooldown of 0 here applies
        // to no effect at all.
        Gear(_level, "Rusty Sword", EquipmentType.Weapon, 60, "Better than bare hands.", 0, null, ("damageModider", 5));
        Gear(_level, "Ember Sword", EquipmentType.Weapon, 150, "Still warm from the forge.", 0, null, ("damageModider", 10), ("criticalPowerModider", 10));
        Gear(_level, "Leather Armor", EquipmentType.Armor, 80, "Plain and light.", 0, null, ("defenseModider", 5));
        Gear(_level, "Bone Charm", EquipmentType.Amulet, 90, "It rattles softly.", 0, null, ("criticalChanceModider", 5));
        Gear(_level, "Herb Flask", EquipmentType.Flask, 120, "Bitter herbs steeped in spring water.", 5,
            B.Asset<HealEffect>("Herb Heal Effect", ("treatmentDosePercent", 0.15f), ("effectDescription", "Heals 15% of max health.")));
    }

    static ItemData Material(Level _level, string _name, int _cost, string _text) =>
        Managers.Item<ItemData>(_level, _name, ("itemType", ItemType.Material), ("itemCost", _cost), ("itemDescription", _text));

    static ItemDataEquipment Gear(Level _level, string _name, EquipmentType _type, int _cost, string _text, float _cooldown, ItemEffect _effect,
        params (string, object)[] _modifiers)
    {
        // A null effect becomes an empty array rather than an array holding null. Otherwise
        // Equipment would build an EquipmentEffectCooldownInfo with no effect in it.
        var e = Managers.Equipment(_level, _name, _type, _cooldown, _effect == null ? new ItemEffect[0] : new[] { _effect });
        B.Set(e, ("itemCost", _cost), ("itemDescription", _text));
        // Cost and description are applied first, then the caller's modifier pairs.
        return B.Set(e, _modifiers);
    }

    /// <summary>
    /// The stack size is set after construction, so the recipes above get counts such as 2 ore or 1
    /// shard.
    /// </summary>
    static InventoryItem Stack(ItemData _item, int _size) => new InventoryItem(_item) { stackSize = _size };

    // a bolt that strikes where it is made: its clip hits the enemies around, then removes it
    static GameObject ThunderStrike()
    {
        var go = B.Obj("Thunder Strike");
        // The target check is the strike's own transform, so it is centred wherever the strike
        // appears.
        B.Add<ThunderStrike_Controller>(go, ("thunderStrikeSound", B.Sound(go, "ThunderStrikeSound", 0.8f)),
            ("targetCheck", go.transform), ("targetCheckRadius", 1.5f));
        var model = B.Obj("Animator", go);
        B.Renderer(model, "ThunderStrike");
        model.AddComponent<ThunderStrikeAnimationTriggers>();
        // The damage event fires at 0.3 and the removal at 0.55, just before the 0.6 clip ends.
        B.Anim(model, ("", 0.6f, false, new[] { B.Ev(0.3f, "ThunderStrikeDamage"), B.Ev(0.55f, "DestroyThunderStrike") }));
        return B.Prefab(go);
    }

    // a wave that flies ahead of the player and fades
    static GameObject IceFire()
    {
        var go = B.Obj("Ice Fire");
        B.Body(go, 0);
        B.Box(go, 1.5f, 1.5f, true);
        B.Renderer(B.Obj("Sprite", go), "IceFire");
        B.Add<IceFire_Controller>(go, ("speed", 12f), ("colorLosingSpeed", 1.5f));
        return B.Prefab(go);
    }

    /// <summary>
    /// The lookup matches itemName, which Managers.Item sets to the asset's name, so it needs Items
    /// to have run. First throws InvalidOperationException if the name is unknown.
    /// </summary>
    static ItemData I(Level _level, string _name) => _level.items.First(x => x.itemName == _name);

    /// <summary>
    /// Build uses _level.world, _level.shop, at least two goodsTabs and the pickup prefab, so it
    /// can only run after the steps of Level.Build.
    /// </summary>
    public static void Build(Level _level)
    {
        // equipment left on the old battlefield by the west wall, the chest beside it, materials near the start
        string[] gear = { "Rusty Sword", "Leather Armor", "Bone Charm", "Herb Flask", "Frost Flame Sword", "Nature Amulet", "Vital Armor", "Ember Sword" };
        // The eight pieces of gear lie one unit apart, from x = -39 for i = 0 to x = -32 for i =
        // 7.
        for (int i = 0; i < gear.Length; i++) Ground(_level, I(_level, gear[i]), -39 + i);
        Ground(_level, I(_level, "Iron Ore"), -2);
        Ground(_level, I(_level, "Iron Ore"), -2.6f);
        Ground(_level, I(_level, "Crystal Shard"), -3.4f);
        // The chest at -29 lists two Iron Ore and one Crystal Shard, each with a dropRate of 100.
        Chest(_level, -29, I(_level, "Iron Ore"), I(_level, "Iron Ore"), I(_level, "Crystal Shard"));

        // The cat starts at -24, between yard posts at -27 and -21. Its body box is 0.8 by 0.6,
        // and its extra isInteracting clip fires at 1.1 of 1.2.
        var cat = Movable<AniminalNPC>(_level, "Cat", -24, -27, -21, 0.8f, 0.6f,
            ("isInteracting", 1.2f, false, new[] { B.Ev(1.1f, "InteractFinishedTrigger") }));
        // CatAnimationTriggers goes onto the first object under the cat that holds an Animator.
        cat.GetComponentInChildren<Animator>().gameObject.AddComponent<CatAnimationTriggers>();
        Talks(cat, "Cat", new[] { "Meow." }, new[] { "Purr..." }, new[] { "Meow! Meow!" }, new[] { "Purr... purr..." });
        // The wanderer starts at -17, inside posts at -20 and -14, with a 0.8 by 2.2 body.
        Talks(Movable<MovableNPC>(_level, "Wanderer", -17, -20, -14, 0.8f, 2.2f), "Wanderer",
            new[] { "I walk these meadows every day.", "East of here the ground breaks off. Mind the pit." }, new[] { "Still here? The meadows are wide." },
            new[] { "Word has come from the castle: its lord has fallen.", "I can walk these meadows without fear now." }, new[] { "Quiet days at last." });

        // Lily takes Npc's defaults: a 3 by 2.4 trigger and a single looping Idle clip.
        Talks(Npc<GrilNPC>(_level, "Lily", -13), "Lily", new[] { "Hello, traveller! Welcome to Whispering Meadows.", "Skeletons and slimes roam to the east.",
            "Light the candles on your way: when you fall, you wake at the nearest one." },
            new[] { "Nice to see you again.", "Have you visited the merchant? He sells fine things for souls." },
            new[] { "You defeated the lord of the castle? Thank you, traveller!", "Whispering Meadows is safe again." },
            new[] { "The whole village speaks of you now." });

        var merchant = Npc<ShopperNPC>(_level, "Merchant", -6);
        // The shop button sits 0.8 to the right of the merchant and 1.8 above it.
        var shopButton = B.Obj("ShopButton", merchant.gameObject, 0.8f, 1.8f);
        B.Renderer(shopButton, "ShopButton");
        B.Set(merchant, ("shopButton", shopButton), ("shop_UI", _level.shop));
        Talks(merchant, "Merchant", new[] { "Welcome! Press G to see my goods." }, new[] { "Back again? Press G to trade." },
            new[] { "The lord is gone! Trade will flourish. Press G to see my goods." }, new[] { "Welcome back, hero! Press G to trade." });
        // Tab 0 gets equipment and tab 1 gets materials, in the order listed here. A goodsTabs
        // array with fewer than two entries throws IndexOutOfRangeException.
        B.Set(_level.goodsTabs[0], ("goods", new[] { "Frost Flame Sword", "Nature Amulet", "Vital Armor", "Herb Flask" }.Select(x => I(_level, x)).ToList()));
        B.Set(_level.goodsTabs[1], ("goods", new[] { "Crystal Shard", "Iron Ore" }.Select(x => I(_level, x)).ToList()));

        // The background comes last because it looks up the camera under the player, which
        // PlayerBuilder has made by this point.
        Background(_level);
    }

    // a pickup lying on the ground, as the pickup prefab placed in the scene with its item set
    static void Ground(Level _level, ItemData _item, float _x)
    {
        // The height Top + 0.25 is half the prefab's 0.5 box above the ground.
        var go = Object.Instantiate(_level.itemPrefab, new Vector3(_x, Top + 0.25f, 0), Quaternion.identity);
        go.name = "Item Object-" + _item.name;
        // Passing true to SetParent keeps the world position that Instantiate gave it.
        go.transform.SetParent(_level.world.transform, true);
        go.GetComponent<SpriteRenderer>().sprite = _item.icon;
        B.Set(go.GetComponent<ItemObject>(), ("itemData", _item));
    }

    static void Chest(Level _level, float _x, params ItemData[] _drops)
    {
        // The height Top + 0.6 is half of the chest's 1.2 box. The chestId drops the spaces from
        // the scene name, giving "WhisperingMeadows-Chest1".
        var go = B.Obj("Chest", _level.world, _x, Top + 0.6f);
        var box = B.Box(go, 1.6f, 1.2f, true);
        var button = B.Obj("OpenButton", go, 0, 1.4f);
        B.Renderer(button, "OpenButton");
        var drop = B.Add<ItemDrop>(go, ("dropPrefab", _level.itemPrefab), ("dropList", new List<ItemData>()),
            ("possibleDrop", _drops.Select(x => new DropItemAndRate { itemData = x, dropRate = 100 }).ToArray()));
        var model = B.Obj("Animator", go);
        B.Renderer(model, "Chest");
        model.AddComponent<ChestAnimationTrigger>();
        B.Anim(model, ("Opening", 1f, false, new[] { B.Ev(0.05f, "OpenSound"), B.Ev(0.5f, "GenerateItems"), B.Ev(0.95f, "AnimationFinishTrigger") }),
            ("Opened", 0.5f, false, null));
        B.Add<Chest>(go, ("openButton", button), ("chestId", _level.sceneName.Replace(" ", "") + "-Chest1"), ("itemDropSystem", drop));
    }

    // an NPC: its talk trigger, the talk button over its head and a model child
    static T Npc<T>(Level _level, string _name, float _x, float _w = 3, float _h = 2.4f, params (string, float, bool, ClipEvent[])[] _clips) where T : NPC
    {
        // Centering at Top + _h / 2 puts the bottom of the trigger on the ground. The talk button
        // goes 0.6 above its top.
        var go = B.Obj(_name, _level.world, _x, Top + _h / 2);
        var capsule = go.AddComponent<CapsuleCollider2D>();
        capsule.size = new Vector2(_w, _h);
        capsule.isTrigger = true;
        var button = B.Obj("TalkButton", go, 0, _h / 2 + 0.6f);
        B.Renderer(button, "TalkButton");
        var model = B.Obj("Animator", go);
        B.Renderer(model, _name);
        // With no clips given, the model gets one looping Idle clip of length 1.
        B.Anim(model, _clips.Length > 0 ? _clips : new[] { ("Idle", 1f, true, (ClipEvent[])null) });
        // The npcId is the scene name without spaces joined to the NPC name, for example
        // "WhisperingMeadows-Lily".
        return B.Add<T>(go, ("npcId", _level.sceneName.Replace(" ", "") + "-" + _name), ("talkButton", button));
    }

    /// <summary>
    /// The four lists cover the first meeting, later meetings, the first meeting after the lord is
    /// defeated and later ones after that.
    /// </summary>
    static void Talks(NPC _npc, string _name, string[] _first, string[] _after, string[] _lordFirst, string[] _lordAfter) => B.Set(_npc,
        ("npcName", _name), ("npcImage", B.Sprite(_name)), ("messages", _first.ToList()), ("afterFirstMessages", _after.ToList()),
        ("hasDefeatedLordFirstMessages", _lordFirst.ToList()), ("hasDefeatedLordMessages", _lordAfter.ToList()));

    // an NPC that idles and walks by turns, turning at the posts that bound its yard
    static T Movable<T>(Level _level, string _name, float _x, float _left, float _right, float _w, float _h,
        params (string, float, bool, ClipEvent[])[] _clips) where T : MovableNPC
    {
        // The posts go on the Ignore Raycast layer, and the same layer becomes need2FlipLayerMask.
        int bounds = LayerMask.GetMask("Ignore Raycast");
        foreach (float x in new[] { _left, _right })
        {
            // A 2-high post centred at Top + 1 stands on the ground.
            var post = B.Obj(_name + "YardPost", _level.world, x, Top + 1);
            post.layer = LayerMask.NameToLayer("Ignore Raycast");
            B.Box(post, 0.2f, 2, true);
        }
        // The second Prepend goes in front of the first, so the clips run isIdle, isMoving, then
        // any extras. The trigger is 3 wide and 0.4 taller than the body.
        var npc = Npc<T>(_level, _name, _x, 3, _h + 0.4f, _clips.Prepend(("isMoving", 1f, true, null)).Prepend(("isIdle", 1f, true, null)).ToArray());
        var go = npc.gameObject;
        B.Body(go, 3).constraints = RigidbodyConstraints2D.FreezeRotation;
        B.Box(go, _w, _h, false, 0, -0.2f);
        // flipCheckDistance is half the body width plus 0.2, so a width of 0.8 gives 0.6.
        return B.Set(npc, ("flipCheck", B.Obj("FlipCheck", go).transform), ("flipCheckDistance", _w / 2 + 0.2f), ("need2FlipLayerMask", bounds),
            ("facingRight", 1f), ("moveSpeed", 1.5f), ("moveDuration", 2f), ("idleDuration", 3f), ("waitTalkDuration", 6.25f));
    }

    // three layers behind the meadows, each three tiles wide, moving with the camera by their parallax
    static void Background(Level _level)
    {
        // The true argument lets an inactive camera be found. If no Camera is under the player,
        // the result is null and reading .gameObject throws.
        var cam = _level.player.GetComponentInChildren<Camera>(true).gameObject;
        var root = B.Obj("Background", _level.world);
        // One blank 3840 by 1080 texture is shared by every tile. At Sprite.Create's default 100
        // pixels per unit the tile is 38.4 units wide, which is why the side tiles are placed at
        // ±38.4.
        var tile = Sprite.Create(new Texture2D(3840, 1080), new Rect(0, 0, 3840, 1080), new Vector2(0.5f, 0.5f));
        // The parallax values are 0.9, 0.6 and 0.3 at heights 4, 2 and 1 for the sky, hills and
        // trees.
        foreach (var (name, parallax, y) in new[] { ("Sky", 0.9f, 4f), ("Hills", 0.6f, 2f), ("Trees", 0.3f, 1f) })
        {
            var layer = B.Obj(name, root, 0, y);
            layer.AddComponent<SpriteRenderer>().sprite = tile;
            foreach (float x in new[] { -38.4f, 38.4f }) B.Obj(name, layer, x).AddComponent<SpriteRenderer>().sprite = tile;
            B.Add<BackGroundScript>(layer, ("followTarget", cam), ("parallaxEffect", parallax));
        }
    }
}
