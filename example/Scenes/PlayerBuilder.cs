// The player as every level holds it, and the prefabs of its skills.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public static class PlayerBuilder
{
    /// <summary>
    /// This needs Managers.Build to have run first, because it reads _level.managers and
    /// _level.itemPrefab. It also supplies the prefabs of the skill components that Managers only
    /// configured.
    /// </summary>
    public static void Build(Level _level)
    {
        // GetMask returns a bitmask, so ground covers both the Ground and the Ceiling layers in
        // one int.
        int ground = LayerMask.GetMask("Ground", "Ceiling"), enemy = LayerMask.GetMask("Enemy");
        var go = _level.player = B.Obj("Player");
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Player");
        // Freezing rotation keeps the capsule upright when it collides with things.
        B.Body(go, 3.5f).constraints = RigidbodyConstraints2D.FreezeRotation;
        go.AddComponent<CapsuleCollider2D>().size = new Vector2(0.8f, 2);
        go.AddComponent<EntityFX>();

        var model = B.Obj("Animator", go);
        B.Renderer(model, "Player");
        model.AddComponent<PlayerAnimationTriggers>();
        // In the Attack clip, AnimationFinishTrigger sits at 0.44, just before the clip ends at
        // 0.45. The same timing is used for the clone's attacks.
        B.Anim(model, B.Loop("Idle"), B.Loop("Move"), B.Loop("KeepDown"), B.Loop("Jump"), B.Loop("Dash"), B.Loop("Slide"), B.Loop("WallSlide"),
            ("Attack", 0.45f, false, new[] { B.Ev(0.1f, "SwordSound"), B.Ev(0.2f, "AttackTrigger"), B.Ev(0.44f, "AnimationFinishTrigger") }),
            B.Loop("CounterAttack"),
            ("SuccesfulCounterAttack", 0.5f, false, new[] { B.Ev(0.05f, "CounterAttackSuccessful"), B.Ev(0.49f, "AnimationFinishTrigger") }),
            B.Loop("AimSword"), ("!AimSword", 0.3f, false, new[] { B.Ev(0.1f, "ThrowSword") }),
            ("CatchSword", 0.3f, false, null), ("Dead", 1f, false, null));

        // T shortens the repeated B.Obj(name, go, x, y).transform calls that make the check points
        // passed to Player.
        Transform T(string _name, float _x, float _y) => B.Obj(_name, go, _x, _y).transform;
        var center = T("PlayerCenter", 0, 0);
        var heads = new List<GameObject>();
        var stacks = new List<GameObject>();
        // The x values i * 0.4 - 0.4 are -0.4, 0 and 0.4, and the middle crystal sits higher, at
        // 2.2 against 2. Each one's sprite starts at alpha 0.
        for (int i = 0; i < 3; i++)
        {
            var head = B.Obj("Crystal" + (i + 1), go, i * 0.4f - 0.4f, i == 1 ? 2.2f : 2f);
            B.Renderer(B.Obj("Sprite", head), "HeadCrystal").color = new Color(1, 1, 1, 0);
            heads.Add(head);
            // heads go to Player.crystals and stacks go to Skill_Crystal.crystals, both in the
            // same order, so index i refers to the same crystal in both lists.
            stacks.Add(B.Obj("Stack", head));
        }
        B.HealthBar(go, 1.3f);

        // The capsule is 2 high, so its bottom lies at -1. The ground check starts at -0.9 and
        // reaches 0.25 further, to -1.15, which is just past that bottom. jumpRestTimes starts
        // equal to jumpTimesMax, at 2.
        var player = B.Add<Player>(go, ("moveSpeed", 7f), ("attackCheck", T("AttackCheck", 1, 0)), ("attackCheckRadius", 0.8f),
            ("groundCheck", T("GroundCheck", 0, -0.9f)), ("groundCheckDistance", 0.25f), ("wallCheck", T("WallCheck", 0, 0)), ("wallCheckDistance", 0.6f),
            ("ceilingCheck", T("CeilingCheck", 0, 0)), ("ceilingCheckDistance", 1.25f), ("steppedXCheck", T("SteppedXCheck", 0, -0.85f)),
            ("steppedXCheckDistance", 0.6f), ("steppedYCheck", T("SteppedYCheck", 0.5f, -0.9f)), ("steppedYCheckDistance", 0.25f),
            ("whatIsGround", ground), ("knockBackPower", new Vector2(4, 6)), ("knockBackDuration", 0.2f), ("colorLosingSpeed", 1.5f),
            ("aimReturnInterval", 0.2f), ("catchReturnInterval", 0.3f), ("playerCenterTransform", center),
            ("hitSound", B.Sound(go, "HitSound")), ("hitMissSound", B.Sound(go, "HitMissSound")),
            ("keepDownSpeed", 3f), ("jumpForce", 12f), ("jumpTimesMax", 2), ("jumpRestTimes", 2), ("slideSpeed", 12f), ("slidingTime", 0.35f),
            ("counterAttackDuration", 0.6f), ("hasSword", true), ("dashForce", 20f), ("dashingTime", 0.2f), ("flaskCooldownTimer", -1f),
            ("crystals", heads));

        var missText = B.Obj("MissText");
        B.Text(missText, "Text", "Miss");
        // Six stats are given base values here, and every other Stat of CharacterStats is set to 0
        // by Managers.Stats.
        Managers.Stats(B.Add<PlayerStats>(go, ("damageKind", DamageKind.Physics), ("regularAttackRate", new List<float> { 1f, 1.2f, 1.5f }),
            ("counterRate", 2f), ("missText", B.Prefab(missText))),
            ("maxHealth", 500), ("damage", 60), ("defense", 20), ("magicResistance", 10), ("criticalChance", 10), ("criticalPower", 50));
        // The drop chances are 0, 10 and 30 for current equipment, equipment and materials.
        // dropPrefab is the pickup prefab that Managers.Build stored.
        B.Add<PlayerItemDrop>(go, ("chance2LooseCurrentEquipment", 0f), ("chance2LooseEquipment", 10f), ("chance2LooseMaterial", 30f),
            ("dropPrefab", _level.itemPrefab), ("possibleDrop", new DropItemAndRate[0]), ("dropList", new List<ItemData>()));
        Controls(go, player);

        // PlayerManager and SkillManager are found under the managers root, so they only have to
        // sit somewhere below it.
        B.Set(_level.managers.GetComponentInChildren<PlayerManager>(), ("player", player));
        var skills = _level.managers.GetComponentInChildren<SkillManager>().gameObject;
        player.skill = skills.GetComponent<SkillManager>();
        // Thunder is built first because Crystal takes its prefab. The one crystal prefab is then
        // listed three times, once per stack.
        var crystal = Crystal(Thunder());
        B.Set(skills.GetComponent<Skill_Crystal>(), ("crystals", stacks), ("crystalsStack", new List<bool> { false, false, false }),
            ("crystalsPrefab", new List<GameObject> { crystal, crystal, crystal }), ("enemyCheck", center));
        B.Set(skills.GetComponent<Skill_SwordTime>(), ("affectRangeCheck", center));
        var dot = B.Obj("Dot");
        B.Renderer(dot);
        B.Set(skills.GetComponent<Skill_SwordThrow>(), ("swordPrefab", Sword(enemy)), ("dotPrefab", B.Prefab(dot)), ("dotsParent", B.Obj("Dots").transform));
        B.Set(skills.GetComponent<Skill_Clone>(), ("clonePrefab", Clone(enemy)));
        var hole = B.Obj("Blackhole");
        B.Renderer(hole);
        B.Circle(hole, 0.5f);
        hole.AddComponent<Blackhole_Skill_Controller>();
        B.Set(skills.GetComponent<Skill_Blackhole>(), ("blackholePrefab", B.Prefab(hole)));
        // The past crystal prefab is only stored on the level, for whatever builds the enemies.
        _level.pastCrystalPrefab = PastCrystal();
    }

    // the "Control" map, each action wired as Invoke Unity Events does (started, performed, canceled), and "Rebinding"
    static void Controls(GameObject _go, Player _player)
    {
        var asset = B.Asset<InputActionAsset>("PlayerInputActions");
        var control = asset.AddActionMap("Control");
        var move = control.AddAction("Move");
        // The 1DAxis composite gives -1 for a and +1 for d.
        move.AddCompositeBinding("1DAxis").With("Negative", "<Keyboard>/a").With("Positive", "<Keyboard>/d");
        Wire(move, _player.GetHorizontalInput);
        // SwordThrowSkill and Aim are both bound to u, so a press of u reaches both handlers.
        foreach (var (name, key, method) in new (string, string, Action<InputAction.CallbackContext>)[] {
            ("Jump", "k", _player.Jump), ("KeepDown", "s", _player.KeepDown), ("Attack", "j", _player.Attack), ("DashSkill", "l", _player.DashSkill),
            ("SwordThrowSkill", "u", _player.SwordThrowSkill), ("Aim", "u", _player.Aim), ("CrystalSkill", "e", _player.CrystalSkill),
            ("BlackholeSkill", "r", _player.BlackholeSkill), ("ParrySkill", "n", _player.ParrySkill), ("FlaskUse", "1", _player.FlaskUse) })
            Wire(control.AddAction(name, InputActionType.Button, "<Keyboard>/" + key), method);
        // The Rebinding map is added with no actions.
        asset.AddActionMap("Rebinding");
        var input = _go.AddComponent<PlayerInput>();
        input.actions = asset;
        // Control is set as the default map, so it is the one in use when PlayerInput starts.
        input.defaultActionMap = "Control";
    }

    /// <summary>
    /// Each handler is subscribed to all three phases. A button press therefore raises started and
    /// performed, and its release raises canceled, so a handler must check the phase in the context
    /// it receives.
    /// </summary>
    static void Wire(InputAction _action, Action<InputAction.CallbackContext> _method)
    {
        _action.started += _method;
        _action.performed += _method;
        _action.canceled += _method;
    }

    static GameObject Sword(int _enemy)
    {
        var go = B.Obj("Sword");
        B.Body(go, 0);
        B.Circle(go, 0.3f);
        var model = B.Obj("Animator", go);
        B.Renderer(model, "Sword");
        B.Anim(model, ("Rotation", 0.3f, true, null));
        B.Add<SwordThrow_Skill_Controller>(go, ("fallingGravity", 3f), ("colorLosingSpeed", 2f), ("existTime", 6f), ("returningSpeed", 20f),
            ("enemyCheckRadius", 8f), ("whatIsEnemy", _enemy), ("enemies", new List<Transform>()));
        return B.Prefab(go);
    }

    /// <summary>
    /// The clone is put on the Player layer, the same layer as the player.
    /// </summary>
    static GameObject Clone(int _enemy)
    {
        var go = B.Obj("Clone");
        go.layer = LayerMask.NameToLayer("Player");
        B.Body(go, 0);
        go.AddComponent<EntityFX>();
        var model = B.Obj("Animator", go);
        B.Renderer(model, "Player");
        model.AddComponent<CloneAnimationTriggers>();
        // All three AttackNumber clips share one events array, at the same times as the player's
        // Attack clip.
        var attack = new[] { B.Ev(0.1f, "SwordSound"), B.Ev(0.2f, "AttackTrigger"), B.Ev(0.44f, "AnimationFinishTrigger") };
        B.Anim(model, ("AttackNumber=1", 0.45f, false, attack), ("AttackNumber=2", 0.45f, false, attack), ("AttackNumber=3", 0.45f, false, attack));
        // The clone's regularAttackRate repeats the player's three values. Its maxHealth is 1 and
        // every other stat is 0.
        Managers.Stats(B.Add<CloneStats>(go, ("regularAttackRate", new List<float> { 1f, 1.2f, 1.5f })), ("maxHealth", 1));
        B.Add<Clone_Skill_Controller>(go, ("attackCheck", B.Obj("AttackCheck", go, 1, 0).transform), ("attackCheckRadius", 0.8f),
            ("whatIsEnemy", _enemy), ("attackCoolDownDuration", 0.5f), ("colorLosingSpeed", 1f));
        return B.Prefab(go);
    }

    static GameObject Thunder()
    {
        var go = B.Obj("Thunder");
        var model = B.Obj("Animator", go);
        B.Renderer(model, "Thunder");
        model.AddComponent<ThunderAnimationTriggers>();
        B.Anim(model, ("Hit", 0.5f, false, new[] { B.Ev(0.05f, "ThunderSound"), B.Ev(0.15f, "ThunderDamage"), B.Ev(0.45f, "DestroyThunder") }));
        // thunderPrefab points at the Thunder object itself.
        B.Add<Thunder_Skill_Controller>(go, ("strikeSpeed", 20f), ("thunderCheckRadius", 6f), ("thunderPrefab", go));
        return B.Prefab(go);
    }

    static GameObject Crystal(GameObject _thunder)
    {
        var go = B.Obj("Crystal");
        B.Body(go, 0);
        B.Circle(go, 0.2f);
        var model = B.Obj("Animator", go);
        B.Renderer(model, "Crystal");
        model.AddComponent<CrystalAnimationTriggers>();
        // There is one clip per element: Frozen, Thundered and Fired. Each fires its boom event at
        // 0.3 of its 0.5 length, matching the three colors given to Skill_Crystal.
        B.Anim(model, ("Frozen", 0.5f, false, new[] { B.Ev(0.3f, "ApplyFrozenBoomDamge") }),
            ("Thundered", 0.5f, false, new[] { B.Ev(0.3f, "ApplyThunderedBoomDamage") }), ("Fired", 0.5f, false, new[] { B.Ev(0.3f, "ApplyFiredBoomDamage") }));
        B.Add<CryStal_Skill_Controller>(go, ("colorLosingSpeed", 1.5f), ("thunderPrefab", _thunder));
        return B.Prefab(go);
    }

    // the sword-time past crystal an enemy leaves (Enemy.pastCrystalPrefab)
    static GameObject PastCrystal()
    {
        var go = B.Obj("Past Crystal");
        // A 1 by 2 trigger box surrounds the past crystal.
        B.Box(go, 1, 2, true);
        var model = B.Obj("Animator", go);
        B.Renderer(model, "PastCrystal");
        B.Anim(model, ("Disappear", 0.5f, false, null), ("Dissipate", 0.5f, false, null));
        B.Add<SwordTime_Skill_Controller>(go, ("brokenSound", B.Sound(go, "BrokenSound")), ("dissipateSound", B.Sound(go, "DissipateSound")),
            ("moveSpeed", 0.5f), ("colorLosingSpeed", 1f), ("length", 0.3f));
        return B.Prefab(go);
    }
}
