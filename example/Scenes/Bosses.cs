// The bosses as their scenes and prefabs hold them: KuiLong with his blue fires in "Place of Cultivation";
// Theresa and Tressis with their shades, swords, flower, magic and civilization in "Castle Mystery".
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each boss method builds its body and clips, then its stats, then its script, and returns it or
/// its prefab. Prefabs that a boss uses are built inside the same call, and the sound children it
/// needs are found by the names listed for its body.
/// </summary>
public static class Bosses
{
    /// <summary>
    /// KuiLong stands at x 30 in this scene.
    /// </summary>
    public static void PlaceOfCultivation(Level _level) => KuiLong(_level, 30);

    /// <summary>
    /// One hit prefab and one sword prefab are made here and shared by Tressis, Theresa and her
    /// shades. Each boss gets a reference to the other only after both exist, since neither can be
    /// handed over while the other is still being built.
    /// </summary>
    public static void CastleMystery(Level _level)
    {
        GameObject hit = B.HitPrefab("Tressis Hit"), sword = Sword();
        var tressis = Tressis(_level, 30, hit, sword);
        var theresa = Theresa(_level, 38, hit, sword);
        tressis.theresa = theresa;
        theresa.tressis = tressis;
    }

    #region Clips
    // the sword throw of Tressis and the shades: prepare, wait, then release the sword
    static (string, float, bool, ClipEvent[]) SwordSkill(string _param) => B.Once(_param, 1.2f, B.Ev(0.1f, "SkillOnePreparingSound"),
        B.Ev(0.4f, "SkillOneWaitSound"), B.Ev(0.7f, "SkillOneReleaseSound"), B.Ev(0.7f, "SkillOneTrigger"));

    // KuiLong's five hits: each moves him by skillTwoPosition beside the player, then strikes
    static ClipEvent[] FiveHits() => Enumerable.Range(0, 5)
        .SelectMany(i => new[] { B.Ev(0.1f + i * 0.4f, "SkilFifthAttackTransport"), B.Ev(0.3f + i * 0.4f, "SkillFifthAttack") }).ToArray();

    /// <summary>
    /// Finds a named child and its AudioSource. The names used match those passed to B.EnemyBody
    /// for the same object; a missing child makes Find return null and the GetComponent call throw.
    /// </summary>
    static AudioSource Sound(GameObject _go, string _name) => _go.transform.Find(_name).GetComponent<AudioSource>();
    #endregion

    #region KuiLong
    // seated (A) he calls blue fires; revived (B) he walks, strikes, fades and reappears behind the player
    static void KuiLong(Level _level, float _x)
    {
        // The three sound names here are the three looked up by Sound below. The
        // isReviveLargeAttack clip is written as a bare tuple of the same shape the helpers
        // return. FiveHits spaces its five rounds 0.4 apart: transports at 0.1, 0.5, 0.9, 1.3 and
        // 1.7, strikes at 0.3 through 1.9, all within the 2.2 given for B_Skill_2.
        var go = B.EnemyBody(typeof(KuiLongAnimationTriggers), _level.world, "KuiLong", _x, new Vector2(1.4f, 2.6f),
            new[] { "SkilFifthAttackTransportSound", "SkillFifthAttackSound", "CallBlueFireSound" },
            B.Loop("A_Idle"), B.Once("A_Skill", 1.2f, B.Ev(0.6f, "CallBlueFire")), B.Once("A_Revive", 1.5f),
            ("isReviveLargeAttack", 0.5f, false, new[] { B.Ev(0.05f, "BlueFireFadeIn") }),
            B.Loop("B_Idle"), B.Loop("B_Move"), B.Attack("B_Attack"), B.Once("B_Skill_2", 2.2f, FiveHits()),
            B.Once("B_LargeAttack", 1.2f, B.Ev(0.8f, "SkillLargeAttack")), B.Once("B_FadeAway", 0.5f), B.Once("B_FadeIn", 0.5f),
            B.Once("B_Stun", 1.5f), B.Dead("B_Dead"));
        // The numbers follow the order that Enemies.Stats names health, damage and defense.
        // fadeAwayHealthChange is set on the stats object that comes back.
        B.EnemyStats<KuiLongStats>(_level, go, 300, 40, 10).fadeAwayHealthChange = 50;
        // skillTwoPosition and skillTwoRate each hold five entries, as many as the rounds in
        // FiveHits. The names are taken as they stand, so the sound names must keep their
        // spelling. The blue fire prefab is built inside this argument list.
        B.Enemy<KuiLong>(_level, go, "PlaceOfCultivation-KuiLong", EnemyType.Boss, 3f, ("enemyName", "KuiLong"), ("playerCheckDistance", 10f),
            ("knockBackPower", new Vector2(0, 0)), ("attackCheckRadius", 1.3f), ("skilFifthAttackTransportSound", Sound(go, "SkilFifthAttackTransportSound")),
            ("skillskilFifthAttackSound", Sound(go, "SkillFifthAttackSound")), ("callBlueFireSound", Sound(go, "CallBlueFireSound")),
            ("attackTimeReductionImprove", 20), ("displacementRate", 2.5f), ("a_SkillCooldown", 4f), ("fadeAwayDuration", 2f),
            ("fadeInPMDamageIncrease", 20), ("fadeInPMDamageIncreaseDuration", 5f),
            ("skillTwoDamageKind", DamageKind.Physics), ("skillTwoPosition", new List<int> { 1, -1, 1, -1, 0 }), ("when2OpenThisSkill", 50f),
            ("skillTwoRate", new List<float> { 0.6f, 0.6f, 0.6f, 0.6f, 1.2f }), ("skillTwoCoolDown", 10f),
            ("largeAttackRate", 1.8f), ("maxSpeed", 2f), ("perSpeedIncrease", 0.2f),
            ("perBlueFireReductionImprove", 10), ("blueFirePrefab", BlueFire(_level)), ("restBlueFireCallTimes", 3), ("blueFireStrength", 0.75f));
        // made after KuiLong, so that he starts first and holds them until he revives
        var sit = B.Obj("KuiLongSit", go, 0, -1.3f);
        B.Renderer(sit, "KuiLongSit");
        // The sit object is a child of KuiLong, placed with the offsets 0 and -1.3.
        B.Add<KuiLongSit>(sit, ("sitMoveSpeed", 1f), ("colorGettingSpeed", 2f), ("colorLosingSpeed", 2f));
        B.Renderer(B.Obj("KuiLongBlueFire", go), "KuiLongBlueFire").gameObject.AddComponent<KuiLongBlueFire>();
    }

    /// <summary>
    /// The blue fire has no parent, no position and no sound children, and an empty id unlike the
    /// bosses' scene-prefixed ones. It is used only as KuiLong's blueFirePrefab.
    /// </summary>
    static GameObject BlueFire(Level _level)
    {
        var go = B.EnemyBody(typeof(BlueFireAnimationTriggers), null, "Blue Fire", 0, new Vector2(0.8f, 1.4f), null,
            B.Once("C_FadeIn", 0.5f), B.Loop("C_Idle"), B.Loop("C_Move"), B.Attack("C_Attack"), B.Once("C_FadeAway", 0.5f), B.Dead("C_Dead"));
        B.EnemyStats<EnemyStats>(_level, go, 100, 20, 5);
        B.Enemy<BlueFire>(_level, go, "", EnemyType.Elite, 2.5f, ("blueFireIdleDuration", 0.5f), ("fadeAwayDuration", 2f),
            ("fadeInDamageAvoidanceImprove", 30), ("fadeInDamageAvoidanceImproveDuration", 2f));
        return B.Prefab(go);
    }
    #endregion

    #region Theresa and Tressis
    // walks, strikes, throws his sword with every shade, and sends the flower to Theresa
    static Tressis Tressis(Level _level, float _x, GameObject _hit, GameObject _sword)
    {
        // Six sound names for the six Sound lookups below. C1_ clips belong to the first phase and
        // C2_ ones follow the revive, whose EnterSecondPhase is passed 1 of its 2.
        var go = B.EnemyBody(typeof(TressisAnimationTriggers), _level.world, "Tressis", _x, new Vector2(1.2f, 2.4f),
            new[] { "SkillOnePreparingSound", "SkillOneWaitSound", "SkillOneReleaseSound", "SkillTwoSound", "FlowerHitPlayerSound", "HitTheresaSound" },
            B.Loop("C1_Idle"), B.Loop("C1_Move"), B.Attack("C1_Attack"), SwordSkill("C1_SkillOne"),
            B.Once("C1_SkillTwo", 1f, B.Ev(0.3f, "SkillTwoSound"), B.Ev(0.5f, "SkillTwoTrigger")), B.Loop("C1_Stun"),
            B.Once("C1_Revive", 2f, B.Ev(1f, "EnterSecondPhase")), B.Loop("C2_Skill"), B.Dead("C2_Dead"));
        B.EnemyStats<EnemyStats>(_level, go, 400, 45, 15);
        // Three distances but four reductions, the last one 0. The flower prefab and its
        // FlowerGenerate child are made inside the argument list, before the script is added.
        return B.Enemy<Tressis>(_level, go, "CastleMystery-Tressis", EnemyType.Boss, 2.5f, ("enemyName", "Tressis"), ("playerCheckDistance", 10f),
            ("attackCheckRadius", 1.2f), ("skillOnePreparingSound", Sound(go, "SkillOnePreparingSound")),
            ("skillOneWaitSound", Sound(go, "SkillOneWaitSound")), ("skillOneReleaseSound", Sound(go, "SkillOneReleaseSound")),
            ("skillTwoSound", Sound(go, "SkillTwoSound")), ("flowerHitPlayerSound", Sound(go, "FlowerHitPlayerSound")),
            ("hitTheresaSound", Sound(go, "HitTheresaSound")), ("distanceOne", 4f), ("distanceTwo", 8f), ("distanceThree", 12f),
            ("reductionOne", 30), ("reductionTwo", 20), ("reductionThree", 10), ("reductionFour", 0), ("tressisHit", _hit),
            ("skillOneCooldown", 8f), ("swordPrefab", _sword), ("skillOneDamageKind", DamageKind.Physics), ("skillOneRate", 1.2f),
            ("skillTwoCooldown", 10f), ("flowerPrefab", Flower()), ("skillTwoDamageKind", DamageKind.Magic), ("skillTwoRate", 0.8f),
            ("recoveryRate", 0.2f), ("flowerGenerateTransform", B.Obj("FlowerGenerate", go, 1f, 0.6f).transform));
    }

    // stands, summons shades into free places and casts her growing magic; revived, she raises the civilization
    static Theresa Theresa(Level _level, float _x, GameObject _hit, GameObject _sword)
    {
        var go = B.EnemyBody(typeof(TheresaAnimationTriggers), _level.world, "Theresa", _x, new Vector2(1f, 2.2f), new[] { "SkillOneSound", "SkillTwoSound" },
            B.Loop("C1_Idle"), B.Once("C1_SkillOne", 1f, B.Ev(0.5f, "SkillOneTrigger")),
            B.Once("C1_SkillTwo", 1f, B.Ev(0.3f, "SkillTwoSound"), B.Ev(0.5f, "SkillTwoTrigger")),
            B.Once("C1_Revive", 2f, B.Ev(1f, "EnterSecondPhase"), B.Ev(1.5f, "CallTheSurvivalOfCivilization")), B.Loop("C2_Skill"), B.Dead("C2_Dead"));
        // damageKind is set on the returned stats object, making her damage Magic.
        B.EnemyStats<EnemyStats>(_level, go, 300, 40, 5).damageKind = DamageKind.Magic;
        // the shades' places: she turns their parent back whenever she turns, so they keep their spots in the hall
        var places = B.Obj("ShadePlaces", go, 0, -0.2f);
        // Three spots are made at x 3, 6 and -3, named Place1 to Place3 by index.
        // shadeGenerateTansformUsed below is a parallel bool array of the same length, all false
        // at first.
        var spots = new[] { 3f, 6f, -3f }.Select((x, i) => B.Obj("Place" + (i + 1), places, x, 0).transform).ToArray();
        // The shade prefab gets the same hit and sword as Tressis. Her move speed is 0.
        return B.Enemy<Theresa>(_level, go, "CastleMystery-Theresa", EnemyType.Boss, 0f, ("enemyName", "Theresa"), ("playerCheckDistance", 12f),
            ("knockBackPower", new Vector2(0, 0)), ("skillOneSound", Sound(go, "SkillOneSound")), ("skillTwoSound", Sound(go, "SkillTwoSound")),
            ("theresaHit", B.HitPrefab("Theresa Hit")), ("skillOneCooldown", 3f), ("shadePrefab", Shade(_level, _hit, _sword)),
            ("shadeGenerateTrasformParent", places.transform), ("shadeGenerateTrasform", spots), ("shadeGenerateTansformUsed", new bool[spots.Length]),
            ("skillTwoCooldown", 6f), ("theresaMagicPrefab", TheresaMagic()), ("skillTwoDamageKind", DamageKind.Magic),
            ("skillTwoBaseRate", 0.8f), ("maxImprovedTimes", 5), ("onceSkillTwoIncreasedRate", 0.2f), ("civilizationPrefab", Civilization()));
    }

    // appears, waits, and throws a sword whenever Tressis throws his
    static GameObject Shade(Level _level, GameObject _hit, GameObject _sword)
    {
        // The shade's SkillOne uses the same SwordSkill events as Tressis's C1_SkillOne, so both
        // throws share one timing. The three sound names match its three Sound lookups.
        var go = B.EnemyBody(typeof(ShadeAnimationTriggers), null, "Shade", 0, new Vector2(0.8f, 1.8f),
            new[] { "SkillOnePreparingSound", "SkillOneWaitSound", "SkillOneReleaseSound" },
            B.Once("Start", 0.8f), B.Loop("Idle"), SwordSkill("SkillOne"), B.Dead("Dead"));
        B.EnemyStats<EnemyStats>(_level, go, 100, 30, 5);
        B.Enemy<Shade>(_level, go, "", EnemyType.Elite, 0f, ("knockBackPower", new Vector2(0, 0)),
            ("skillOnePreparingSound", Sound(go, "SkillOnePreparingSound")),
            ("skillOneWaitSound", Sound(go, "SkillOneWaitSound")), ("skillOneReleaseSound", Sound(go, "SkillOneReleaseSound")),
            ("tressisHit", _hit), ("swordPrefab", _sword));
        return B.Prefab(go);
    }

    static GameObject Sword()
    {
        var go = B.Obj("Tressis Sword");
        B.Body(go, 0);
        var blade = go.AddComponent<PolygonCollider2D>();
        // The blade is a centred rectangle 1.6 wide and 0.3 tall, a trigger collider.
        blade.points = new[] { new Vector2(-0.8f, -0.15f), new Vector2(0.8f, -0.15f), new Vector2(0.8f, 0.15f), new Vector2(-0.8f, 0.15f) };
        blade.isTrigger = true;
        B.Renderer(B.Obj("Sprite", go), "TressisSword");
        B.Add<TressisSword_Controllers>(go, ("hitPlayerSound", B.Sound(go, "HitPlayerSound")), ("speed", 12f),
            ("colorGettingSpeed", 4f), ("colorLosingSpeed", 2f));
        return B.Prefab(go);
    }

    static GameObject Flower()
    {
        var go = B.Obj("Tressis Flower");
        B.Renderer(go);
        B.Circle(go, 0.4f);
        B.Anim(B.Obj("Light", go), ("LightFadeOut", 0.5f, false, null));
        B.Add<TressisFlower_Controller>(go, ("moveSpeed", 4f), ("colorGettingSpeed", 2f), ("colorLosingSpeed", 2f));
        return B.Prefab(go);
    }

    static GameObject TheresaMagic()
    {
        var go = B.Ball("Theresa Magic", 0.5f);
        B.Add<TheresaMagic_Controller>(go, ("hitPlayerSound", B.Sound(go, "HitPlayerSound")), ("maxSize", 4f), ("growSpeed", 2f), ("shrinkSpeed", 3f));
        return B.Prefab(go);
    }

    // rises between the two, and each cast grows larger until it reaches the player
    static GameObject Civilization()
    {
        // The magic ball is built first so its prefab can be handed to the Civilization script.
        // The Civilization keeps a hit prefab of its own, apart from the shared Tressis one.
        var magic = B.Ball("Civilization Magic", 1.5f);
        B.Add<CivilizationMagic_Controller>(magic, ("hitPlayerSound", B.Sound(magic, "HitPlayerSound")), ("growSpeed", 2f), ("shrinkSpeed", 3f));
        var go = B.Obj("Civilization");
        B.Renderer(go);
        B.Anim(B.Obj("Light", go), ("LightFadeOut", 1f, false, null));
        B.Add<Civilization>(go, ("generateSound", B.Sound(go, "GenerateSound")), ("useSkillSound", B.Sound(go, "UseSkillSound")),
            ("hit", B.HitPrefab("Civilization Hit")), ("skillCooldown", 3f), ("skillBaseRate", 0.5f), ("maxImprovedTimes", 8),
            ("onceSkillIncreasedRate", 0.1f), ("civilizationMagicPrefab", B.Prefab(magic)), ("colorGettingSpeed", 1f), ("colorLosingSpeed", 1f));
        return B.Prefab(go);
    }
    #endregion
}
