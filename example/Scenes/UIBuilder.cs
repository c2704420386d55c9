// The interface every level holds: the HUD, the panels the menu keys open, the tooltips, the talk box and the shop.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class UIBuilder
{
    /// <summary>
    /// Dark grey with full alpha; SkillTree gives it to each skill image as the starting colour and
    /// passes it to each slot too, so a new slot starts looking locked.
    /// </summary>
    static readonly Color LockColor = new Color(0.3f, 0.3f, 0.3f, 1);
    /// <summary>
    /// A single shared empty array for skills with no prerequisites or conflicts; SkillTree's
    /// Select calls then return empty arrays instead of failing on null.
    /// </summary>
    static readonly string[] None = new string[0];

    // the skill tree: name, soul cost, prerequisites (one of them unlocked), conflicting skills, description
    static readonly (string name, int cost, string[] after, string[] conflicts, string text)[] Tree = {
        ("Dash", 50, None, None, "Dash forward with the dash key."),
        ("Sword Time Dash", 100, new[] { "Dash" }, new[] { "Clone Dash" }, "A dash turns the enemies nearby into their past."),
        ("Fragile", 150, new[] { "Sword Time Dash" }, None, "Enemies sent into their past become fragile."),
        ("Clone Dash", 100, new[] { "Dash" }, new[] { "Sword Time Dash" }, "A dash on the ground leaves a clone that strikes."),
        ("Mental Power", 150, new[] { "Clone Dash" }, None, "Clones grow stronger."),
        ("Wood Sword", 50, None, None, "Damage x1.25."),
        ("Iron Sword", 100, new[] { "Wood Sword" }, None, "Physical damage +25%."),
        ("Steel Sword", 150, new[] { "Iron Sword" }, None, "Critical chance +20, critical power +100."),
        ("Inf Sword", 100, new[] { "Wood Sword" }, new[] { "Lighting Sword", "Bounce Sword" }, "Throw the sword again and again."),
        ("Lighting Sword", 100, new[] { "Wood Sword" }, new[] { "Inf Sword", "Bounce Sword" }, "A thrown sword strikes like lightning."),
        ("Bounce Sword", 100, new[] { "Wood Sword" }, new[] { "Inf Sword", "Lighting Sword" }, "A thrown sword bounces between enemies."),
        ("Crystal Ore", 50, None, None, "Defense +521, magic resistance +35, damage reductions +15%."),
        ("Pure Crystal", 100, new[] { "Crystal Ore" }, None, "One more crystal, magic damage +25%."),
        ("Ancient Crystal", 150, new[] { "Pure Crystal" }, None, "One more crystal, elemental mastery +500."),
        ("Frozen", 100, new[] { "Crystal Ore" }, new[] { "Thundered", "Fired" }, "Crystals freeze."),
        ("Thundered", 100, new[] { "Crystal Ore" }, new[] { "Frozen", "Fired" }, "Crystals call the thunder."),
        ("Fired", 100, new[] { "Crystal Ore" }, new[] { "Frozen", "Thundered" }, "Crystals burn."),
        ("Blackhole", 200, None, None, "Open a blackhole that holds enemies while clones strike them."),
        ("Wooden Parry", 50, None, None, "Parry an attack with the parry key."),
        ("Durable Parry", 100, new[] { "Wooden Parry" }, None, "A parry raises the damage for a while."),
        ("Royal Parry", 150, new[] { "Durable Parry" }, None, "A parry raises the defense for a while."),
    };

    /// <summary>
    /// The order here sets each stat row's place in Character: entry i gets y = 350 - i * 50, so
    /// the 14 rows run from 350 down to -300.
    /// </summary>
    static readonly (StatType type, string text)[] StatTexts = {
        (StatType.Damage, "Physical damage of each attack."), (StatType.MaxHealth, "The most health you can have."),
        (StatType.Defense, "Taken from the physical damage of each hit."), (StatType.MagicResistance, "Lowers the magic damage taken."),
        (StatType.CriticalChance, "Chance of a critical hit, in percent."), (StatType.CriticalPower, "Extra damage of a critical hit, in percent."),
        (StatType.PhysicalDamageReduction, "Physical damage taken away, in percent."), (StatType.MagicalDamageReduction, "Magic damage taken away, in percent."),
        (StatType.PhysicsDamageIncrease, "Physical damage added, in percent."), (StatType.MagicDamageIncrease, "Magic damage added, in percent."),
        (StatType.PhysicsAvoidance, "Chance to avoid a physical hit."), (StatType.MagicAvoidance, "Chance to avoid a magic hit."),
        (StatType.Fragility, "Extra damage taken, in percent."), (StatType.ElementalMastery, "Strength of the elemental reactions."),
    };

    /// <summary>
    /// Turns a display name into an object name by dropping spaces, e.g. "Sword Time Dash" becomes
    /// "SwordTimeDash". SkillTree and CraftSlot use it for object names, and SkillTree also uses it
    /// for the names of the lines between skills.
    /// </summary>
    static string Path(string _name) => _name.Replace(" ", "");

    /// <summary>
    /// Must run before Wire, which reads _level.canvas, _level.craftSlotParent and the components
    /// added here. Build also fills _level.skillSlots, _level.goodsTabs and _level.shop for later
    /// use.
    /// </summary>
    public static void Build(Level _level)
    {
        var canvas = _level.canvas = B.UI("Canvas", null, 960, 540, 1920, 1080);
        // The UI's own input is built before Options, which makes references from input.actions by
        // the names given in Input.
        var input = Input(canvas);
        var ui = canvas.AddComponent<UI>();
        var hud = Hud(canvas);
        var character = Character(_level, canvas);
        var craft = B.UI("Craft", canvas, 0, 0, 1400, 900);
        B.Text(craft, "Title", "Craft", 0, 400);
        _level.craftSlotParent = B.UI("Slots", craft, -400, 0, 400, 800).transform;
        var craftWindow = CraftWindow(craft);
        var skillTree = SkillTree(_level, canvas);
        var collection = B.UI("EnemyCollection", canvas, 0, 0, 1400, 900);
        B.Text(collection, "Title", "Enemy Collection", 0, 400);
        var options = Options(canvas, input.actions);

        // The text names given here must match the names Txt looks up below, e.g. "Name" and
        // "Type" for the item tooltip.
        var itemTip = ToolTip(canvas, "ItemToolTip", "Name", "Type", "Effect", "Description");
        var materialTip = ToolTip(canvas, "MaterialToolTip", "Name", "Description");
        var statTip = ToolTip(canvas, "StatToolTip", "Description");
        var skillTip = ToolTip(canvas, "SkillToolTip", "Name", "Description", "Cost");
        // The skill tooltip's image is added after its texts, so it sits at y 100 alongside the
        // first text line.
        var skillTipImage = B.Image(skillTip, "Image", 0, 100, 80, 80);
        var unlockMessage = B.Text(canvas, "SkillUnlockMessage", "", 0, -300);
        unlockMessage.gameObject.SetActive(false);

        B.Set(ui, ("inGameUI", hud), ("characterUI", character), ("craftUI", craft), ("skillTreeUI", skillTree),
            ("enemyCollectionUI", collection), ("optionsUI", options),
            ("itemToolTip_UI", B.Add<ItemToolTip_UI>(itemTip, ("itemNameText", Txt(itemTip, "Name")), ("itemTypeText", Txt(itemTip, "Type")),
                ("itemEffectText", Txt(itemTip, "Effect")), ("itemDescriptionText", Txt(itemTip, "Description")))),
            ("materialToolTip", B.Add<MaterialToolTip_UI>(materialTip, ("itemNameText", Txt(materialTip, "Name")), ("itemDescriptionText", Txt(materialTip, "Description")))),
            ("statToolTip_UI", B.Add<StatToolTip_UI>(statTip, ("descriptionText", Txt(statTip, "Description")), ("xOffset", 200f))),
            ("skillTreeToolTip_UI", B.Add<SkillTreeToolTip_UI>(skillTip, ("skillNameText", Txt(skillTip, "Name")), ("skillDescriptionText", Txt(skillTip, "Description")),
                ("skillImage", skillTipImage), ("skillSoulCostText", Txt(skillTip, "Cost")))),
            ("craftWindow_UI", craftWindow), ("skillUnlockMessage", unlockMessage), ("skillUnlockMessageDuration", 1.5f));
        // The four tooltips start hidden. Their components and text lookups are made first, while
        // the objects are still active.
        foreach (var tip in new[] { itemTip, materialTip, statTip, skillTip }) tip.SetActive(false);

        Talk(canvas);
        Shop(_level, canvas);
    }

    /// <summary>What needs the player and the managers: the HUD's skills and stats, the player's actions in the options, the craft slots.</summary>
    public static void Wire(Level _level)
    {
        // GetComponentInChildren is called with includeInactive true, so the HUD and the options
        // are found even when their panels are hidden.
        B.Set(_level.canvas.transform.GetComponentInChildren<InGame_UI>(true), ("skills", _level.managers.GetComponentInChildren<SkillManager>()),
            ("playerStats", _level.player.GetComponent<PlayerStats>()));
        var actions = _level.player.GetComponent<PlayerInput>().actions;
        // Wraps a named action from the player's own PlayerInput asset. Each name must exist in
        // that asset, or the lookup fails.
        InputActionReference R(string _action) => InputActionReference.Create(actions[_action]);
        B.Set(_level.canvas.transform.GetComponentInChildren<Options_UI>(true), ("jumpActionRef", R("Jump")), ("moveLeftActionRef", R("Move")),
            ("moveRightActionRef", R("Move")), ("keepDownActionRef", R("KeepDown")), ("attackActionRef", R("Attack")),
            ("dashSkillActionRef", R("DashSkill")), ("swordThrowSkillActionRef", R("SwordThrowSkill")), ("aimActionRef", R("Aim")),
            ("crystalSkillActionRef", R("CrystalSkill")), ("blackholeSkillActionRef", R("BlackholeSkill")), ("parrySkillActionRef", R("ParrySkill")),
            ("flaskUseActionRef", R("FlaskUse")));
        // Only equipment whose craftingMaterials list has at least one entry gets a slot. The
        // order of _level.items sets their order in the panel, because each new slot's y depends
        // on how many slots already exist.
        foreach (var item in _level.items.OfType<ItemDataEquipment>().Where(x => x.craftingMaterials != null && x.craftingMaterials.Count > 0))
            CraftSlot(_level, item);
    }

    /// <summary>A craft slot for an item in the craft panel (Canvas/Craft/Slots/ItemName).</summary>
    public static CraftSlot_UI CraftSlot(Level _level, ItemDataEquipment _item)
    {
        // childCount is read before B.Image runs, since arguments are evaluated first. The first
        // slot gets y 350, the second 260, the third 170, each 90 lower than the last.
        var img = B.Image(_level.craftSlotParent.gameObject, Path(_item.itemName), 0, 350 - _level.craftSlotParent.childCount * 90, 300, 80);
        // A copy of the item with a stack size of 0, so the slot holds the recipe's item rather
        // than an owned stack.
        var item = new InventoryItem(_item) { stackSize = 0 };
        return B.Add<CraftSlot_UI>(img.gameObject, ("itemImage", img), ("itemText", B.Text(img.gameObject, "Text")), ("item", item));
    }

    /// <summary>
    /// Looks up a direct child by name. If no child has that name, Find returns null and the
    /// GetComponent call throws.
    /// </summary>
    static TextMeshProUGUI Txt(GameObject _parent, string _name) => _parent.transform.Find(_name).GetComponent<TextMeshProUGUI>();

    // the UI's own keys: the menus, the throw module, interact (f) and shopping (g)
    static PlayerInput Input(GameObject _go)
    {
        // Each of the eight actions is a button bound to one keyboard key, e.g. "Craft UI" to
        // "<Keyboard>/v". Options references these exact action names later.
        var asset = B.Asset<InputActionAsset>("UIInputActions");
        var control = asset.AddActionMap("Control");
        foreach (var (name, key) in new[] { ("Character UI", "c"), ("Craft UI", "v"), ("Skill Tree UI", "b"), ("Enemy Collection UI", "z"),
            ("Options UI", "x"), ("In Throw Module", "leftCtrl"), ("Interact", "f"), ("Shopping", "g") })
            control.AddAction(name, InputActionType.Button, "<Keyboard>/" + key);
        // The "Rebinding" map is added with no actions; "Control" is set as the default map below.
        asset.AddActionMap("Rebinding");
        var input = _go.AddComponent<PlayerInput>();
        input.actions = asset;
        input.defaultActionMap = "Control";
        return input;
    }

    static InGame_UI Hud(GameObject _canvas)
    {
        var hud = B.UI("HUD", _canvas, 0, 0, 1920, 1080);
        var health = B.UI("Health", hud, -650, 480, 500, 30);
        // Fields are collected as name/value pairs and handed to InGame_UI in one call at the end.
        // The health bar has a white and a red slider, each wrapped in a list.
        var fields = new List<(string, object)> {
            ("playerSliderWhite", new List<Slider> { B.Slider(health, "White") }), ("playerSliderRed", new List<Slider> { B.Slider(health, "Red") }),
            ("emptySkillImage", B.Sprite("EmptySkill")), ("flaskSkillImage", B.Sprite("Flask")) };

        var bosses = new List<GameObject>();
        var bossWhite = new List<Slider>();
        var bossRed = new List<Slider>();
        // Builds two boss bars, each with a name text and a white and red slider. Boss1 gets y
        // -440 and Boss2 gets y -500; the lists keep them in that order.
        for (int i = 1; i <= 2; i++)
        {
            var boss = B.UI("Boss" + i, hud, 0, -380 - i * 60, 900, 40);
            B.Text(boss, "Name");
            bossWhite.Add(B.Slider(boss, "White"));
            bossRed.Add(B.Slider(boss, "Red"));
            bosses.Add(boss);
        }
        fields.AddRange(new (string, object)[] { ("bossHealth_UI", bosses), ("bossStats", new List<EnemyStats>()),
            ("bossSliderWhite", bossWhite), ("bossSliderRed", bossRed) });

        // each skill: its icon (the parent image), the cooldown image over it, the charges and the key
        var skills = B.UI("Skills", hud, -650, -450, 600, 100);
        string[] names = { "flask", "dash", "parry", "sword", "crystal", "blackhole" };
        // Each skill yields three fields named from its key, e.g. "dash" gives
        // dashSkillRelatedImage, dashText and dashKeyText. The icon x values run from -250 for
        // flask to 250 for blackhole.
        for (int i = 0; i < names.Length; i++)
        {
            // The object name is the key with a capital first letter, so "flask" becomes "Flask".
            var icon = B.Image(skills, char.ToUpper(names[i][0]) + names[i].Substring(1), i * 100 - 250, 0, 80, 80).gameObject;
            fields.Add((names[i] + "SkillRelatedImage", B.Image(icon, "Cooldown", 0, 0, 80, 80)));
            fields.Add((names[i] + "Text", B.Text(icon, "Count", "", 30, -30)));
            fields.Add((names[i] + "KeyText", B.Text(icon, "Key", "", 0, 50)));
        }

        var keys = B.UI("MenuKeys", hud, 800, 450, 200, 300);
        string[] menus = { "characterUI", "craftUI", "skillTreeUI", "enemyCollectionUI", "optionsUI" };
        for (int i = 0; i < menus.Length; i++)
            fields.Add((menus[i] + "KeyText", B.Text(keys, char.ToUpper(menus[i][0]) + menus[i].Substring(1, menus[i].Length - 3), "", 0, -i * 40)));
        fields.Add(("soulAmountText", B.Text(hud, "Souls", "0", 800, -480)));
        return B.Add<InGame_UI>(hud, fields.ToArray());
    }

    static GameObject Character(Level _level, GameObject _canvas)
    {
        var panel = B.UI("Character", _canvas, 0, 0, 1400, 900);
        B.Text(panel, "Title", "Character", 0, 400);
        var equipment = B.UI("CurrentEquipment", panel, -500, 0, 200, 600);
        foreach (EquipmentType type in Enum.GetValues(typeof(EquipmentType)))
            ItemSlot<EquipmentSlot_UI>(equipment, type.ToString(), 0, 200 - (int)type * 100).slotType = type;
        var stash = B.UI("Stash", panel, -150, 150, 400, 300);
        var materials = B.UI("Materials", panel, -150, -200, 400, 300);
        // Eight stash slots and eight material slots in two rows of four: i % 4 gives x values
        // -150, -50, 50, 150, and i / 4 gives y 0 for slots 1-4 and y -100 for slots 5-8.
        for (int i = 0; i < 8; i++)
        {
            ItemSlot<ItemSlot_UI>(stash, "Slot" + (i + 1), i % 4 * 100 - 150, i / 4 * -100);
            ItemSlot<ItemSlot_UI>(materials, "Slot" + (i + 1), i % 4 * 100 - 150, i / 4 * -100);
        }
        // each stat slot shows its value; its name is the object's
        var stats = B.UI("Stats", panel, 450, 0, 300, 800);
        for (int i = 0; i < StatTexts.Length; i++)
        {
            var (type, text) = StatTexts[i];
            var value = B.Text(stats, type.ToString(), "", 0, 350 - i * 50);
            // The stat's name is the enum's name, the same string used for the text object's name.
            B.Add<StatSlot_UI>(value.gameObject, ("statName", type.ToString()), ("statType", type), ("statValueText", value), ("statDescription", text));
        }
        // These parents are stored on the level so code elsewhere can reach the slots under them.
        _level.currentEquipmentParent = equipment.transform;
        _level.equipmentStashParent = stash.transform;
        _level.materialStashParent = materials.transform;
        _level.statSlotParent = stats.transform;
        return panel;
    }

    static T ItemSlot<T>(GameObject _parent, string _name, float _x, float _y) where T : ItemSlot_UI
    {
        var img = B.Image(_parent, _name, _x, _y, 80, 80);
        // Every item slot is an 80-by-80 image with a count text at its lower right, offset by
        // (25, -25).
        return B.Add<T>(img.gameObject, ("itemImage", img), ("itemText", B.Text(img.gameObject, "Text", "", 25, -25)));
    }

    static CraftWindow_UI CraftWindow(GameObject _craft)
    {
        var window = B.UI("CraftWindow", _craft, 200, 0, 700, 800);
        var icon = B.Image(window, "Icon", 0, 300, 120, 120);
        var name = B.Text(window, "Name", "", 0, 200);
        var effect = B.Text(window, "Effect", "", 0, 100);
        // Four material places at x -180, -60, 60 and 180, each with an amount text. A recipe with
        // more than four materials has no place here for the rest.
        var images = new Image[4];
        var amounts = new TextMeshProUGUI[4];
        for (int i = 0; i < 4; i++)
        {
            images[i] = B.Image(window, "Material" + (i + 1), i * 120 - 180, -100, 80, 80);
            amounts[i] = B.Text(images[i].gameObject, "Amount", "", 25, -25);
        }
        var craftWindow = B.Add<CraftWindow_UI>(window, ("itemImage", icon), ("itemNameText", name), ("itemEffectText", effect),
            ("materialImages", images), ("materialAmountTexts", amounts));
        // The Craft button calls CraftItem on this window's component. The window starts hidden.
        B.Button(window, "Craft", craftWindow.CraftItem, "Craft").transform.localPosition = new Vector3(0, -300, 0);
        window.SetActive(false);
        return craftWindow;
    }

    static GameObject SkillTree(Level _level, GameObject _canvas)
    {
        var panel = B.UI("SkillTree", _canvas, 0, 0, 1600, 900);
        B.Text(panel, "Title", "Skill Tree", 0, 400);
        var lines = B.UI("Lines", panel, 0, 0, 1600, 900);
        var slots = _level.skillSlots;
        // Lays the skills out in columns of five: x = i / 5 * 300 - 600 and y = 300 - i % 5 * 150.
        // For example, i = 7 ("Steel Sword") lands in column 1 at x -300, row 2 at y 0; the 21st
        // skill alone starts column 4 at x 600.
        for (int i = 0; i < Tree.Length; i++)
        {
            var s = Tree[i];
            var img = B.Image(panel, Path(s.name), i / 5 * 300 - 600, 300 - i % 5 * 150, 80, 80);
            img.color = LockColor;
            slots[s.name] = B.Add<SkillTreeSlot_UI>(img.gameObject, ("lockColor", LockColor), ("skillImage", img), ("skillName", s.name),
                ("skillDescription", s.text), ("soulCost", s.cost));
        }
        // A second pass, because links point both ways in Tree: "Sword Time Dash" lists "Clone
        // Dash" as a conflict before that slot exists. Every slot must therefore be in the
        // dictionary before any lookup.
        foreach (var s in Tree)
        {
            // successorSkills holds the skills that list this one as a prerequisite; for "Wood
            // Sword" these are Iron, Inf, Lighting and Bounce Sword.
            B.Set(slots[s.name], ("shouldBeUnlocked", s.after.Select(x => slots[x]).ToArray()), ("shouldBeLocked", s.conflicts.Select(x => slots[x]).ToArray()),
                ("successorSkills", Tree.Where(x => x.after.Contains(s.name)).Select(x => slots[x.name]).ToArray()));
            // Each prerequisite gets its own faint line object, named like "DashToSwordTimeDash",
            // that joins the prerequisite slot to this slot. Skills with no prerequisites get no
            // line.
            foreach (var from in s.after)
            {
                var line = B.Image(lines, Path(from) + "To" + Path(s.name));
                line.color = new Color(1, 1, 1, 0.25f);
                B.Add<SkillLine_UI_Controller>(line.gameObject, ("image", line), ("originSkillSlot", slots[from]), ("targetSkillSlot", slots[s.name]));
            }
        }
        return panel;
    }

    static Options_UI Options(GameObject _canvas, InputActionAsset _uiActions)
    {
        var panel = B.UI("Options", _canvas, 0, 0, 1400, 900);
        // The component is added before the rows are built, because its rebinding methods serve as
        // the buttons' callbacks.
        var options = panel.AddComponent<Options_UI>();
        B.Text(panel, "Title", "Options", 0, 400);

        // a button per action to rebind it, showing its key
        var keys = B.UI("Keys", panel, -400, 0, 400, 800);
        var fields = new List<(string, object)>();
        var rows = new (string name, string field, UnityAction rebind)[] {
            ("Jump", "jump", options.JumpRebinding), ("MoveLeft", "moveLeft", options.MoveLeftRebinding), ("MoveRight", "moveRight", options.MoveRightRebinding),
            ("KeepDown", "keepDown", options.KeepDownRebinding), ("Attack", "attack", options.AttackRebinding), ("Dash", "dashSkill", options.DashSkillRebinding),
            ("SwordThrow", "swordThrowSkill", options.SwordThrowSkillRebinding), ("Crystal", "crystalSkill", options.CrystalSkillRebinding),
            ("Blackhole", "blackholeSkill", options.BlackholeSkillRebinding), ("Parry", "parrySkill", options.ParrySkillRebinding),
            ("Flask", "flaskUse", options.FlaskUseRebinding), ("Character", "characterUI", options.CharacterUIRebinding),
            ("Craft", "craftUI", options.CraftUIRebinding), ("SkillTree", "skillTreeUI", options.SkillTreeUIRebinding),
            ("EnemyCollection", "enemyCollectionUI", options.EnemyCollectionUIRebinding), ("Options", "optionsUI", options.OptionsUIRebinding),
            ("ThrowModule", "inThrowModule", options.InThrowModuleRebinding) };
        // Seventeen buttons from y 380 down to -340, 45 apart. Each has a "Key" text collected as
        // a field name built from the row, e.g. "jump" becomes jumpActionText.
        for (int i = 0; i < rows.Length; i++)
        {
            var button = B.Button(keys, rows[i].name, rows[i].rebind).gameObject;
            button.transform.localPosition = new Vector3(0, 380 - i * 45, 0);
            fields.Add((rows[i].field + "ActionText", B.Text(button, "Key")));
        }
        // These names must match the action names created in Input; the menu actions come from the
        // UI asset, not from the player's asset.
        InputActionReference R(string _action) => InputActionReference.Create(_uiActions[_action]);
        fields.AddRange(new (string, object)[] { ("characterUIActionRef", R("Character UI")), ("craftUIActionRef", R("Craft UI")),
            ("skillTreeUIActionRef", R("Skill Tree UI")), ("enemyCollectionUIActionRef", R("Enemy Collection UI")),
            ("optionsUIActionRef", R("Options UI")), ("inThrowModuleActionRef", R("In Throw Module")) });

        // Each toggle's starting state matches the flag passed with it below: the mouse toggle is
        // off with mouseUse false, and the health bar toggle is on with healthBarUse true.
        var mouse = Toggle(panel, "Mouse", "Aim with the mouse", 300, false);
        var healthBar = Toggle(panel, "HealthBar", "Show the health bar", 200, true);
        fields.AddRange(new (string, object)[] { ("keyBindings", new KeyBindings()), ("mouseToggle", mouse), ("mouseUse", false),
            ("healthBarToggle", healthBar), ("healthBarUse", true),
            ("sfxSliderUI", Volume(panel, "SFXVolume", "sfx", 100)), ("bgmSliderUI", Volume(panel, "BGMVolume", "bgm", 0)) });

        // A small icon whose tooltip explains how rebinding works; the tooltip starts hidden.
        var message = B.Image(panel, "Message", 600, 400, 40, 40).gameObject;
        var tip = B.UI("ToolTip", message, -300, -100, 500, 150);
        B.Text(tip, "Text", "Click an action, then press its new key (Esc keeps the old one). A key already in use is refused.");
        B.Add<MessageSlot_UI>(message, ("messageToolTip", tip.AddComponent<MessageToolTip_UI>()));
        tip.SetActive(false);

        // The Save button calls SaveTheGame on the Options_UI component.
        B.Button(panel, "Save", options.SaveTheGame, "Save and back to the menu").transform.localPosition = new Vector3(300, -350, 0);
        B.Set(options, fields.ToArray());
        return options;
    }

    static Toggle Toggle(GameObject _panel, string _name, string _label, float _y, bool _on)
    {
        var go = B.UI(_name, _panel, 300, _y, 400, 40);
        var toggle = go.AddComponent<Toggle>();
        toggle.isOn = _on;
        B.Text(go, "Text", _label);
        return toggle;
    }

    static VolumeSlider_UI Volume(GameObject _panel, string _name, string _parameter, float _y)
    {
        var slider = B.Slider(_panel, _name, 0.0001f, 1, 1);
        slider.transform.localPosition = new Vector3(300, _y, 0);
        var volume = B.Add<VolumeSlider_UI>(slider.gameObject, ("slider", slider), ("parameter", _parameter), ("audioMixer", B.Mixer()), ("multiplier", 20f));
        // Moving the slider passes its value straight to SetMixerParameter on the component added
        // just above.
        slider.onValueChanged.AddListener(volume.SetMixerParameter);
        return volume;
    }

    static GameObject ToolTip(GameObject _canvas, string _name, params string[] _texts)
    {
        var tip = B.UI(_name, _canvas, 500, 0, 400, 300);
        // Stacks the named texts 60 apart from y 100; with four names they land at 100, 40, -20
        // and -80.
        for (int i = 0; i < _texts.Length; i++) B.Text(tip, _texts[i], "", 0, 100 - i * 60);
        return tip;
    }

    // Talk_UI beside its message box, which opens when an NPC talks
    static void Talk(GameObject _canvas)
    {
        // Talk_UI sits on the "Talk" object, which stays active; only the message box inside it is
        // hidden at the end.
        var talk = B.UI("Talk", _canvas, 0, -350, 1400, 250);
        var box = B.Image(talk, "MessageBox", 0, 0, 1400, 250).gameObject;
        var portrait = B.Image(box, "Portrait", -600, 0, 150, 150);
        var name = B.Text(box, "Name", "", -400, 80);
        var text = B.Text(box, "Message", "", 0, 0);
        B.Add<Talk_UI>(talk, ("messageBox", box), ("npcNameText", name), ("npcImage", portrait), ("messageText", text));
        box.SetActive(false);
    }

    // the shop: tabs of goods (empty until a level fills them), the goods list, the window of the chosen goods
    static void Shop(Level _level, GameObject _canvas)
    {
        var shop = B.UI("Shop", _canvas, 0, 0, 1400, 900);
        var shopUI = shop.AddComponent<Shop_UI>();
        B.Text(shop, "Title", "Shop", 0, 400);
        var arrow = B.Image(shop, "Arrow", -680, 300, 40, 40).gameObject;
        var tabs = B.UI("Tabs", shop, -550, 0, 200, 800);
        var goods = B.UI("Goods", shop, -200, 0, 400, 800);
        // The goods slot template is made with a null parent, so it sits apart from the canvas. It
        // is then passed to B.Prefab, and each tab receives it as goodsSlotPrefab.
        var slot = B.UI("GoodsSlot", null, 0, 0, 400, 80);
        B.Add<GoodsSlot_UI>(slot, ("goodsImage", B.Image(slot, "Image", -150, 0, 60, 60)), ("goodsName", B.Text(slot, "Name")),
            ("goodsCost", B.Text(slot, "Cost", "", 120, 0)));
        B.Prefab(slot);
        // Two tabs, "Equipment" at y 300 and "Materials" at y 200. Both share the same arrow,
        // goods parent and slot template, and each starts with an empty goods list.
        _level.goodsTabs = new[] { "Equipment", "Materials" }.Select((name, i) =>
        {
            var tab = B.UI(name, tabs, 0, 300 - i * 100, 200, 80);
            B.Text(tab, "Text", name);
            return B.Add<GoodsList_UI>(tab, ("shop_UI", shopUI), ("selectArrow", arrow), ("goodsSlotParent", goods.transform),
                ("goodsSlotPrefab", slot), ("goods", new List<ItemData>()));
        }).ToArray();

        var window = B.UI("Window", shop, 300, 0, 600, 800);
        var scroll = B.UI("Scroll", window, 0, 0, 600, 600).AddComponent<ScrollRect>();
        var image = B.Image(window, "Image", 0, 300, 120, 120);
        var name = B.Text(window, "Name", "", 0, 200);
        var cost = B.Text(window, "Cost", "", 0, 150);
        var description = B.Text(window, "Description", "", 0, 50);
        var remind = B.Text(window, "Remind", "Nothing for sale here yet.", 0, 0);
        var buyMessage = B.UI("BuyMessage", window, 0, -250, 400, 100);
        B.Text(buyMessage, "Text");
        // The component is added before the buttons are built, because BuyGoods and
        // TurnOffBuyMessage serve as their callbacks.
        var goodsWindow = window.AddComponent<GoodsWindow_UI>();
        var buy = B.Button(window, "Buy", goodsWindow.BuyGoods, "Buy").gameObject;
        buy.transform.localPosition = new Vector3(0, -350, 0);
        B.Button(buyMessage, "OK", goodsWindow.TurnOffBuyMessage, "OK");
        B.Set(goodsWindow, ("scrollRect", scroll), ("goodsName", name), ("goodsCost", cost), ("goodsImage", image), ("goodsDescription", description),
            ("goodsWindowOtherComponents", new List<GameObject> { image.gameObject, name.gameObject, cost.gameObject, description.gameObject, buy }),
            ("remindMessage", remind.gameObject), ("buyMessage", buyMessage), ("buyFailedMessage", "Not enough souls."),
            ("buySucceededMessage", "Thank you!"));
        B.Button(shop, "Exit", shopUI.ExitShop, "Exit").transform.localPosition = new Vector3(600, -400, 0);
        // The first tab, "Equipment", is the shop's starting goods list.
        B.Set(shopUI, ("goodsWindow_UI", goodsWindow), ("goodsList_UI", _level.goodsTabs[0]));
        // The shop starts hidden and is kept on the level so code elsewhere can open it.
        shop.SetActive(false);
        _level.shop = shopUI;
    }
}
