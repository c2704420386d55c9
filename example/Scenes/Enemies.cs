// The normal enemies of "Whispering Meadows", each as its prefab holds it: body, sensors, animator clips and their events,
// sounds, health bar, level badge, stats, drops and the prefabs its skills make.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Enemies
{
    static GameObject missText, pastCrystal;

    public static void Build(Level _level)
    {
        pastCrystal = _level.pastCrystalPrefab;
        missText = B.Obj("Enemy Miss Text");
        B.Text(missText, "Text", "Miss");
        B.Prefab(missText);
        Gril(_level, 26);
        Skeleton(_level, 50);
        Slime(_level, _level.world, "Large Slime", "WhisperingMeadows-LargeSlime", SlimeSize.Large, 64);
        NightBorne(_level, 82);
        Necromancer(_level, 102);
    }

    #region Clips
    static (string, float, bool, ClipEvent[]) Loop(string _param) => (_param, 1f, true, null);

    // a swing: the counter window opens before the hit and closes after it; the cooldown starts as the clip ends
    static (string, float, bool, ClipEvent[]) Attack() => ("Attack", 1f, false, new[] { B.Ev(0.2f, "OpenCounterAttackWindow"),
        B.Ev(0.5f, "AttackTrigger"), B.Ev(0.6f, "CloseCounterAttackWindow"), B.Ev(0.95f, "AttackCome2CoolDown"), B.Ev(1f, "AnimationTrigger") });

    static (string, float, bool, ClipEvent[]) Dead(params ClipEvent[] _events) =>
        ("Dead", 1f, false, new[] { B.Ev(0.1f, "EnterDeadAnimation") }.Concat(_events).Append(B.Ev(1f, "AnimationTrigger")).ToArray());

    static (string, float, bool, ClipEvent[]) Skill(string _n) => ("Skill" + _n, 1f, false,
        new[] { B.Ev(0.3f, "PlaySkill" + _n + "Sound"), B.Ev(0.45f, "Skill" + _n + "Trigger"), B.Ev(1f, "AnimationTrigger") });
    #endregion

    #region Enemies
    static void Skeleton(Level _level, float _x)
    {
        var go = Body(typeof(SkeletonAnimationTriggers), _level.world, "Skeleton", _x, new Vector2(1, 2), null,
            Loop("Idle"), Loop("Move"), Attack(), Loop("Stun"), Dead());
        Stats(_level, go, 300, 80, 10, ("Bone", 100), ("Rusty Sword", 25));
        Enemy<Skeleton>(go, "WhisperingMeadows-Skeleton", EnemyType.Minion, 2f);
    }

    static Slime Slime(Level _level, GameObject _parent, string _name, string _id, SlimeSize _size, float _x = 0)
    {
        var size = _size == SlimeSize.Large ? new Vector2(1.6f, 1.4f) : _size == SlimeSize.Medium ? new Vector2(1.1f, 1f) : new Vector2(0.7f, 0.6f);
        int health = _size == SlimeSize.Large ? 240 : _size == SlimeSize.Medium ? 120 : 60;
        var go = Body(typeof(SlimeAnimationTriggers), _parent, _name, _x, size, null,
            Loop("Idle"), Loop("Move"), Attack(), Loop("Stun"), Dead(B.Ev(0.4f, "GenerateSlime")));
        Stats(_level, go, health, health / 5 + 20, 5, ("Slime Gel", _size == SlimeSize.Large ? 100 : 50));
        var slime = Enemy<Slime>(go, _id, EnemyType.Minion, 1f, ("slimeSize", _size), ("children", new List<Slime>()),
            ("generatingTransform", B.Obj("GeneratingTransform", go, 0, 0.3f).transform),
            ("mediumGenerateAmount", 2), ("mediumGeneratePower", new Vector2(5, 8)), ("smallGenerateAmount", 2), ("smallGeneratePower", new Vector2(5, 8)));
        if (_size == SlimeSize.Large)
            B.Set(slime, ("mediumSlimePrefab", B.Prefab(Slime(_level, null, "Medium Slime", "WhisperingMeadows-MediumSlime", SlimeSize.Medium).gameObject)));
        if (_size == SlimeSize.Medium)
            B.Set(slime, ("smallSlimePrefab", B.Prefab(Slime(_level, null, "Small Slime", "WhisperingMeadows-SmallSlime", SlimeSize.Small).gameObject)));
        return slime;
    }

    static void NightBorne(Level _level, float _x)
    {
        var go = Body(typeof(NightBorneAnimationTriggers), _level.world, "NightBorne", _x, new Vector2(1.2f, 2.2f), new[] { "SelfBoomSound" },
            Loop("Idle"), Loop("Move"), Attack(), Loop("Stun"), Dead(B.Ev(0.45f, "SelfBoomSound"), B.Ev(0.5f, "SelfBoomDamage")));
        Stats(_level, go, 250, 60, 10, ("Crystal Shard", 100));
        Enemy<NightBorne>(go, "WhisperingMeadows-NightBorne", EnemyType.Elite, 1.2f, ("attackCheckRadius", 1.3f),
            ("selfBoomSound", go.transform.Find("SelfBoomSound").GetComponent<AudioSource>()), ("maxAttackRate", 2.5f),
            ("selfBoomRadius", 3f), ("selfBoomRate", 1.5f), ("maxAttackSpeedImproveTimes", 3), ("onceSpeedImproveValue", 0.2f));
    }

    static void Necromancer(Level _level, float _x)
    {
        var go = Body(typeof(NecromancerAnimationTriggers), _level.world, "Necromancer", _x, new Vector2(1, 2.2f),
            new[] { "SkillOneSound", "SkillTwoSound", "SkillThreeSound" },
            Loop("Idle"), Loop("Move"), Loop("Stun"), Skill("One"), Skill("Two"), Skill("Three"), Dead());
        Stats(_level, go, 400, 70, 10, ("Dark Crystal", 100), ("Bone Charm", 50));
        go.GetComponent<EnemyStats>().damageKind = DamageKind.Magic;
        AudioSource S(string _n) => go.transform.Find(_n).GetComponent<AudioSource>();
        Enemy<Necromancer>(go, "WhisperingMeadows-Necromancer", EnemyType.Elite, 1f, ("playerCheckDistance", 10f),
            ("skillOneSound", S("SkillOneSound")), ("skillTwoSound", S("SkillTwoSound")), ("skillThreeSound", S("SkillThreeSound")),
            ("skillQueue", new List<int>()), ("skillOneCooldown", 3f), ("skillTwoCooldown", 6f), ("skillThreeCooldown", 9f),
            ("skillOneRate", 1f), ("magicBallPrefab", MagicBall()), ("magicBallGenerateTransform", B.Obj("MagicBallGenerate", go, 2, 0).transform),
            ("magicBallMaxSize", 6f), ("magicBallGrowSpeed", 3f), ("magicBallShrinkSpeed", 4f),
            ("magicMirrorPrefab", MagicMirror()), ("magicMirrorHealth", 60), ("magicMirrorSharedRate", 0.5f),
            ("recoveryRate", 0.2f), ("skillThreeRate", 0.6f), ("skillThreeCheckRadius", 5f), ("magicHitPrefab", MagicHit()),
            ("hitPlayerColor", new Color(1, 0.3f, 0.3f)), ("hitEnemyColor", new Color(0.3f, 1, 0.3f)));
    }

    static void Gril(Level _level, float _x)
    {
        var go = Body(null, _level.world, "Gril", _x, new Vector2(0.8f, 1.6f), null, Loop("Move"));
        Stats(_level, go, 100, 0, 0, ("Wild Flower", 100));
        Enemy<Gril>(go, "WhisperingMeadows-Gril", EnemyType.Minion, 1.5f);
    }
    #endregion

    #region Parts
    // the parts every enemy has: body, the five common sounds then its skill sounds, the animator child, sensors, badge and health bar
    static GameObject Body(System.Type _triggers, GameObject _parent, string _name, float _x, Vector2 _size, string[] _skillSounds,
        params (string, float, bool, ClipEvent[])[] _clips)
    {
        float hw = _size.x / 2, hh = _size.y / 2;
        var go = B.Obj(_name, _parent, _x, World.GroundTop + hh);
        go.layer = LayerMask.NameToLayer("Enemy");
        B.Body(go, 3).constraints = RigidbodyConstraints2D.FreezeRotation;
        go.AddComponent<CapsuleCollider2D>().size = _size;
        go.AddComponent<EntityFX>();
        foreach (var s in new[] { "HitPlayerSound", "WasHitSound", "RegularAttackSound", "DeadSound", "MissSound" }.Concat(_skillSounds ?? new string[0]))
            B.Sound(go, s);
        var model = B.Obj("Animator", go);
        B.Renderer(model, _name);
        if (_triggers != null) model.AddComponent(_triggers);
        B.Anim(model, _clips);
        foreach (var (n, x, y) in new[] { ("PlayerCheck", 0f, 0f), ("AirAheadCheck", hw + 0.3f, -hh + 0.1f), ("AttackCheck", hw + 0.5f, 0),
            ("GroundCheck", 0, -hh + 0.1f), ("WallCheck", 0, hh * 0.8f), ("CeilingCheck", 0, 0), ("SteppedXCheck", 0, -hh + 0.15f),
            ("SteppedYCheck", hw / 2, -hh + 0.1f), ("PastCrystalGenerate", 0, 0.2f), ("SwordParent", 0, 0) })
            B.Obj(n, go, x, y);
        var badge = B.UI("EnemyLevel", go, 0, hh + 0.7f, 1, 0.3f);
        badge.AddComponent<EnemyLevel_UI>();
        B.Image(badge, "Level", -0.3f, 0, 0.3f, 0.3f);
        B.Image(badge, "CounterWindow", 0.3f, 0, 0.3f, 0.3f).gameObject.SetActive(false);
        HealthBar(go, hh + 0.3f);
        return go;
    }

    // health bar over the head: a white then a red slider, and the six ailment slots
    static void HealthBar(GameObject _go, float _y)
    {
        var bar = B.UI("HealthBar", _go, 0, _y, 1.2f, 0.15f);
        B.Slider(bar, "White");
        B.Slider(bar, "Red");
        for (int i = 0; i < 6; i++)
        {
            var img = B.Image(bar, "Element" + (i + 1), i * 0.2f - 0.5f, 0.2f, 0.2f, 0.2f);
            B.Add<ElementsPresentSlot_UI>(img.gameObject, ("elementsImage", img));
        }
        var sprites = new[] { "Frozen", "Thunder", "Fire", "Melt", "Superconductivity", "Overload" }.Select(B.Sprite).ToList();
        B.Add<HealthBar_UI>(bar, ("statsSprites", sprites), ("elementsPresentSlots", new List<ElementsPresentSlot_UI>()));
    }

    // EnemyStats and the drops: each material by name from the level's items, added there when no one has made it yet
    static void Stats(Level _level, GameObject _go, int _health, int _damage, int _defense, params (string item, float rate)[] _drops)
    {
        var stats = Managers.Stats(B.Add<EnemyStats>(_go, ("level", 1), ("regularAttackRate", new List<float> { 1f }),
            ("mirrors", new List<MagicMirror_Controller>()), ("missText", missText), ("damageKind", DamageKind.Physics)),
            ("maxHealth", _health), ("damage", _damage), ("defense", _defense), ("magicResistance", 10), ("physicsAvoidance", 10));
        B.Set(stats, ("soulsDropAmount", new Stat { modifiers = new List<int>(), multipliers = new List<float>() }));
        var drops = _drops.Select(d => new DropItemAndRate { dropRate = d.rate, itemData = _level.items.FirstOrDefault(i => i.itemName == d.item)
            ?? Managers.Item<ItemData>(_level, d.item, ("itemType", ItemType.Material), ("itemCost", 20), ("itemDescription", "Left by the enemies of the meadows.")) }).ToArray();
        B.Add<ItemDrop>(_go, ("possibleDrop", drops), ("dropPrefab", _level.itemPrefab));
    }

    // the Enemy component: id, type, the sensors Body made, distances, aggro, attack, flip, stun and knock-back values, then its own
    static T Enemy<T>(GameObject _go, string _id, EnemyType _type, float _moveSpeed, params (string field, object value)[] _fields) where T : Enemy
    {
        var size = _go.GetComponent<CapsuleCollider2D>().size;
        Transform C(string _n) => _go.transform.Find(_n);
        var enemy = B.Add<T>(_go, ("enemyId", _id), ("enemyType", _type), ("moveSpeed", _moveSpeed),
            ("attackCheck", C("AttackCheck")), ("attackCheckRadius", 1f), ("groundCheck", C("GroundCheck")), ("groundCheckDistance", 0.3f),
            ("wallCheck", C("WallCheck")), ("wallCheckDistance", size.x / 2 + 0.3f), ("ceilingCheck", C("CeilingCheck")), ("ceilingCheckDistance", size.y / 2 + 0.2f),
            ("steppedXCheck", C("SteppedXCheck")), ("steppedXCheckDistance", size.x / 2 + 0.2f), ("steppedYCheck", C("SteppedYCheck")), ("steppedYCheckDistance", 0.3f),
            ("whatIsGround", LayerMask.GetMask("Ground", "Ceiling")), ("whatIsPlayerClone", LayerMask.GetMask("Player")),
            ("playerCheck", C("PlayerCheck")), ("playerCheckDistance", 8f), ("airAheadCheck", C("AirAheadCheck")), ("airAheadCheckDistance", 1f),
            ("pastCrystalGenerateTransform", C("PastCrystalGenerate")), ("pastCrystalPrefab", pastCrystal),
            ("knockBackPower", new Vector2(1, 3)), ("knockBackDuration", 0.15f), ("colorLosingSpeed", 1.5f),
            ("aggroDuration", 6f), ("aggroStateSpeedMultiplier", 1.5f), ("attackInterval", 1.2f), ("flipInterval", 0.3f),
            ("stunDuration", 1.5f), ("stunFrequency", 0.1f), ("stunPower", new Vector2(4, 5)), ("stunInterval", 0.5f));
        return B.Set(enemy, _fields);
    }
    #endregion

    #region Necromancer's prefabs
    // grows where it is cast, hurts the player and strengthens the enemies it touches, then shrinks away
    static GameObject MagicBall()
    {
        var go = B.Obj("Magic Ball");
        go.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        B.Renderer(go);
        var c = go.AddComponent<CircleCollider2D>();
        c.radius = 0.5f;
        c.isTrigger = true;
        B.Add<MagicBall_Controller>(go, ("hitPlayerSound", B.Sound(go, "HitPlayerSound")));
        return B.Prefab(go);
    }

    // shares the damage of the enemies standing in it until it breaks
    static GameObject MagicMirror()
    {
        var go = B.Obj("Magic Mirror");
        B.Box(go, 7, 3, true);
        B.Renderer(B.Obj("Sprite", go), "MagicMirror");
        B.Add<MagicMirror_Controller>(go, ("colorLosingSpeed", 1f), ("colorGettingSpeed", 2f), ("enemies", new List<Enemy>()), ("bindRadius", 3f));
        return B.Prefab(go);
    }

    static GameObject MagicHit()
    {
        var go = B.Obj("Magic Hit");
        B.Renderer(go);
        B.Anim(go, ("", 0.4f, false, new[] { B.Ev(0.2f, "StartFadeOut") }));
        B.Add<Hit_Controller>(go, ("colorLosingSpeed", 2f));
        return B.Prefab(go);
    }
    #endregion
}
