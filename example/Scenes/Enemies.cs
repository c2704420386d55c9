// The normal enemies of "Whispering Meadows", each as its prefab holds it: body, sensors, animator clips and their events,
// sounds, health bar, level badge, stats, drops and the prefabs its skills make.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each enemy of the meadows is built at a fixed x. Stats and Enemy add the meadows' drops and
/// defaults, and the slimes recurse to make the smaller sizes they split into.
/// </summary>
public static class Enemies
{
    /// <summary>
    /// Left to right: Gril at 26, Skeleton at 50, the Large Slime at 64, NightBorne at 82 and
    /// Necromancer at 102, all under the level's world.
    /// </summary>
    public static void Build(Level _level)
    {
        Gril(_level, 26);
        Skeleton(_level, 50);
        Slime(_level, _level.world, "Large Slime", "WhisperingMeadows-LargeSlime", SlimeSize.Large, 64);
        NightBorne(_level, 82);
        Necromancer(_level, 102);
    }

    // a skill: its sound, then its effect
    static (string, float, bool, ClipEvent[]) Skill(string _n) =>
        B.Once("Skill" + _n, 1f, B.Ev(0.3f, "PlaySkill" + _n + "Sound"), B.Ev(0.45f, "Skill" + _n + "Trigger"));

    #region Enemies
    static void Skeleton(Level _level, float _x)
    {
        var go = B.EnemyBody(typeof(SkeletonAnimationTriggers), _level.world, "Skeleton", _x, new Vector2(1, 2), null,
            B.Loop("Idle"), B.Loop("Move"), B.Attack("Attack"), B.Loop("Stun"), B.Dead("Dead"));
        // Stats looks each drop up by itemName in _level.items and calls Managers.Item to make a
        // 20-cost material only when none matches. Bone drops at rate 100 and Rusty Sword at 25.
        Stats(_level, go, 300, 80, 10, ("Bone", 100), ("Rusty Sword", 25));
        // Enemy passes its knock-back (1, 3) and 6-second aggro ahead of the caller's own pairs.
        Enemy<Skeleton>(_level, go, "WhisperingMeadows-Skeleton", EnemyType.Minion, 2f);
    }

    static Slime Slime(Level _level, GameObject _parent, string _name, string _id, SlimeSize _size, float _x = 0)
    {
        // Health is 240, 120 or 60 by size, and damage is health / 5 + 20, giving 68, 44 or 32.
        var size = _size == SlimeSize.Large ? new Vector2(1.6f, 1.4f) : _size == SlimeSize.Medium ? new Vector2(1.1f, 1f) : new Vector2(0.7f, 0.6f);
        int health = _size == SlimeSize.Large ? 240 : _size == SlimeSize.Medium ? 120 : 60;
        var go = B.EnemyBody(typeof(SlimeAnimationTriggers), _parent, _name, _x, size, null,
            B.Loop("Idle"), B.Loop("Move"), B.Attack("Attack"), B.Loop("Stun"), B.Dead("Dead", B.Ev(0.4f, "GenerateSlime")));
        Stats(_level, go, health, health / 5 + 20, 5, ("Slime Gel", _size == SlimeSize.Large ? 100 : 50));
        var slime = Enemy<Slime>(_level, go, _id, EnemyType.Minion, 1f, ("slimeSize", _size), ("children", new List<Slime>()),
            ("generatingTransform", B.Obj("GeneratingTransform", go, 0, 0.3f).transform),
            ("mediumGenerateAmount", 2), ("mediumGeneratePower", new Vector2(5, 8)), ("smallGenerateAmount", 2), ("smallGeneratePower", new Vector2(5, 8)));
        // The Large slime builds a Medium prefab with no parent and no x, and that one builds a
        // Small prefab. A Small builds none, which ends the recursion. The prefab is set after
        // Enemy, on the script that comes back.
        if (_size == SlimeSize.Large)
            B.Set(slime, ("mediumSlimePrefab", B.Prefab(Slime(_level, null, "Medium Slime", "WhisperingMeadows-MediumSlime", SlimeSize.Medium).gameObject)));
        if (_size == SlimeSize.Medium)
            B.Set(slime, ("smallSlimePrefab", B.Prefab(Slime(_level, null, "Small Slime", "WhisperingMeadows-SmallSlime", SlimeSize.Small).gameObject)));
        return slime;
    }

    static void NightBorne(Level _level, float _x)
    {
        // SelfBoomSound is listed here so the transform.Find below finds it.
        var go = B.EnemyBody(typeof(NightBorneAnimationTriggers), _level.world, "NightBorne", _x, new Vector2(1.2f, 2.2f), new[] { "SelfBoomSound" },
            B.Loop("Idle"), B.Loop("Move"), B.Attack("Attack"), B.Loop("Stun"), B.Dead("Dead", B.Ev(0.45f, "SelfBoomSound"), B.Ev(0.5f, "SelfBoomDamage")));
        Stats(_level, go, 250, 60, 10, ("Crystal Shard", 100));
        Enemy<NightBorne>(_level, go, "WhisperingMeadows-NightBorne", EnemyType.Elite, 1.2f, ("attackCheckRadius", 1.3f),
            ("selfBoomSound", go.transform.Find("SelfBoomSound").GetComponent<AudioSource>()), ("maxAttackRate", 2.5f),
            ("selfBoomRadius", 3f), ("selfBoomRate", 1.5f), ("maxAttackSpeedImproveTimes", 3), ("onceSpeedImproveValue", 0.2f));
    }

    static void Necromancer(Level _level, float _x)
    {
        // Skill("One") gives the clip SkillOne with PlaySkillOneSound at 0.3 and SkillOneTrigger
        // at 0.45, and likewise for Two and Three.
        var go = B.EnemyBody(typeof(NecromancerAnimationTriggers), _level.world, "Necromancer", _x, new Vector2(1, 2.2f),
            new[] { "SkillOneSound", "SkillTwoSound", "SkillThreeSound" },
            B.Loop("Idle"), B.Loop("Move"), B.Loop("Stun"), Skill("One"), Skill("Two"), Skill("Three"), B.Dead("Dead"));
        // damageKind is set on the returned stats, and S finds the sound children named above.
        Stats(_level, go, 400, 70, 10, ("Dark Crystal", 100), ("Bone Charm", 50)).damageKind = DamageKind.Magic;
        AudioSource S(string _n) => go.transform.Find(_n).GetComponent<AudioSource>();
        Enemy<Necromancer>(_level, go, "WhisperingMeadows-Necromancer", EnemyType.Elite, 1f, ("playerCheckDistance", 10f),
            ("skillOneSound", S("SkillOneSound")), ("skillTwoSound", S("SkillTwoSound")), ("skillThreeSound", S("SkillThreeSound")),
            ("skillQueue", new List<int>()), ("skillOneCooldown", 3f), ("skillTwoCooldown", 6f), ("skillThreeCooldown", 9f),
            ("skillOneRate", 1f), ("magicBallPrefab", MagicBall()), ("magicBallGenerateTransform", B.Obj("MagicBallGenerate", go, 2, 0).transform),
            ("magicBallMaxSize", 6f), ("magicBallGrowSpeed", 3f), ("magicBallShrinkSpeed", 4f),
            ("magicMirrorPrefab", MagicMirror()), ("magicMirrorHealth", 60), ("magicMirrorSharedRate", 0.5f),
            ("recoveryRate", 0.2f), ("skillThreeRate", 0.6f), ("skillThreeCheckRadius", 5f), ("magicHitPrefab", B.HitPrefab("Magic Hit")),
            ("hitPlayerColor", new Color(1, 0.3f, 0.3f)), ("hitEnemyColor", new Color(0.3f, 1, 0.3f)));
    }

    static void Gril(Level _level, float _x)
    {
        // Gril has no trigger type and one looping Move clip, with 0 damage and 0 defense.
        var go = B.EnemyBody(null, _level.world, "Gril", _x, new Vector2(0.8f, 1.6f), null, B.Loop("Move"));
        Stats(_level, go, 100, 0, 0, ("Wild Flower", 100));
        Enemy<Gril>(_level, go, "WhisperingMeadows-Gril", EnemyType.Minion, 1.5f);
    }
    #endregion

    #region Parts
    // EnemyStats and the drops: each material by name from the level's items, added there when no one has made it yet
    static EnemyStats Stats(Level _level, GameObject _go, int _health, int _damage, int _defense, params (string item, float rate)[] _drops) =>
        B.EnemyStats<EnemyStats>(_level, _go, _health, _damage, _defense, _drops.Select(d => new DropItemAndRate { dropRate = d.rate,
            itemData = _level.items.FirstOrDefault(i => i.itemName == d.item) ?? Managers.Item<ItemData>(_level, d.item, ("itemType", ItemType.Material),
                ("itemCost", 20), ("itemDescription", "Left by the enemies of the meadows.")) }).ToArray());

    // the meadows' enemies: a softer knock-back and a longer aggro than B.Enemy gives
    static T Enemy<T>(Level _level, GameObject _go, string _id, EnemyType _type, float _moveSpeed, params (string, object)[] _fields) where T : Enemy =>
        B.Enemy<T>(_level, _go, _id, _type, _moveSpeed, new (string, object)[] { ("knockBackPower", new Vector2(1, 3)), ("aggroDuration", 6f) }.Concat(_fields).ToArray());
    #endregion

    #region Necromancer's prefabs
    // grows where it is cast, hurts the player and strengthens the enemies it touches, then shrinks away
    static GameObject MagicBall()
    {
        var go = B.Ball("Magic Ball", 0.5f);
        B.Add<MagicBall_Controller>(go, ("hitPlayerSound", B.Sound(go, "HitPlayerSound")));
        return B.Prefab(go);
    }

    // shares the damage of the enemies standing in it until it breaks
    static GameObject MagicMirror()
    {
        var go = B.Obj("Magic Mirror");
        B.Box(go, 7, 3, true);
        B.Renderer(B.Obj("Sprite", go), "MagicMirror");
        // The mirror starts with an empty list of enemies.
        B.Add<MagicMirror_Controller>(go, ("colorLosingSpeed", 1f), ("colorGettingSpeed", 2f), ("enemies", new List<Enemy>()), ("bindRadius", 3f));
        return B.Prefab(go);
    }
    #endregion
}
