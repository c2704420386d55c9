/*
 * Plays the player character from the main menu with key commands and checks its state machine,
 * position, collider, skills and stats. Damage and ailment methods on the stats are also called
 * directly. Movement checks read the second Screen line, which shows state, facing, souls, health
 * and ailments, and sample the transform frame by frame where a peak or a landing matters. Skills
 * are first unlocked through Tree from a save with 1000 souls and then used with their keys; a
 * "right" entry locks a skill again so that a conflicting one can be picked.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The player's jobs, played from the main menu with keys, and the rules of damage and ailments they rest on.
public class PlayerTests : Play
{
    static SkillManager Skills => SkillManager.instance;
    string Line => Screen.Split('\n')[1];

    // along the meadow to where its first enemies walk: crouched under the low ceiling
    void ToTheEnemies() => Run("hold d 2", "press s", "hold d 3", "release s", "hold d 0.3");

    /// <summary>
    /// Every live Enemy in the scene, searched again on each read.
    /// </summary>
    static Enemy[] Enemies => UnityEngine.Object.FindObjectsOfType<Enemy>();

    void Is<T>() where T : PlayerState => Assert.IsType<T>(P.stateMachine.currentState);

    /// <summary>
    /// The highest y reached over the given seconds, sampled every 1/60 second; for example, 1.5
    /// seconds gives 90 samples.
    /// </summary>
    float Peak(float _seconds)
    {
        float peak = P.transform.position.y;
        for (int i = 0; i < _seconds * 60; i++)
        {
            game.Wait(1 / 60f);
            peak = Mathf.Max(peak, P.transform.position.y);
        }
        return peak;
    }

    [Fact]
    public void Moves_and_flips()
    {
        NewGame();
        Run("hold d 1");
        Assert.Contains("facing right", Line);
        Assert.InRange(X, 6, 8);
        Run("hold a 0.5");
        Assert.Contains("facing left", Line);
        // Going from 6–8 back to 2.5–4.5 in half a second means walking covers about seven units a
        // second.
        Assert.InRange(X, 2.5f, 4.5f);
        Assert.Contains("PlayerIdleState", Line);
    }

    [Fact]
    public void Jumps_and_jumps_again_in_the_air()
    {
        NewGame();
        float ground = P.transform.position.y;
        Run("tap k");
        Is<PlayerJumpState>();
        float single = Peak(1.5f) - ground;
        Is<PlayerIdleState>();
        Assert.InRange(single, 1.5f, 3);

        // The second tap comes 0.3 seconds into the jump, while the player is still airborne, and
        // uses the air jump.
        Run("tap k", "wait 0.3", "tap k");
        // Both jumps are spent, so no rest jumps remain for the tap below.
        Assert.Equal(0, P.jumpRestTimes);
        float twice = Peak(0.5f) - ground;
        Assert.True(twice > single + 1, "double jump " + twice + " single " + single);
        Run("tap k");                                                  // no third jump
        Assert.True(P.rb.velocity.y < 0);
        Run("wait 1.5");
        Assert.Equal(ground, P.transform.position.y, 2);
        Is<PlayerIdleState>();
    }

    [Fact]
    public void Crouches_and_hops_crouched()
    {
        NewGame();
        float ground = P.transform.position.y;
        Run("press s");
        Assert.Contains("PlayerKeepDownState", Line);
        // Crouching halves the capsule height from 2 to 1, which lets the player pass under the
        // low ceiling that ToTheEnemies crouches beneath.
        Assert.Equal(1, P.capsuleCollider.size.y);
        Run("tap k", "wait 0.1");
        Assert.True(P.transform.position.y > ground + 0.5f);
        Is<PlayerKeepDownState>();
        Run("wait 1");
        Assert.Equal(ground, P.transform.position.y, 2);
        Run("hold d 1");
        // While crouched, one second of walking covers only two to four units, much less than
        // standing.
        Assert.InRange(X, 2, 4);
        Run("release s");
        Assert.Contains("PlayerIdleState", Line);
        Assert.Equal(2, P.capsuleCollider.size.y);
    }

    [Fact]
    public void Wall_slides_and_jumps_off_the_wall()
    {
        NewGame();
        // Walks left into the wall, keeps pressing toward it and jumps; 0.6 seconds later the
        // player is clinging to the wall.
        Run("hold a 5.5", "press a", "tap k", "wait 0.6");
        Assert.Contains("PlayerWallSlideState", Line);
        float y = P.transform.position.y;
        Run("wait 0.2");
        // The slide loses less than one unit in 0.2 seconds.
        Assert.True(P.transform.position.y < y && P.transform.position.y > y - 1, "slides slowly down the wall");
        float x = X;
        Run("tap k");
        Assert.Contains("PlayerWallJumpState", Line);
        Assert.Contains("facing right", Line);
        Run("wait 0.2");
        Assert.True(X > x + 0.5f && P.transform.position.y > y);
        Run("release a", "wait 2");
        Is<PlayerIdleState>();
    }

    [Fact]
    public void Falling_below_minus_200_returns_to_the_nearest_lit_candle()
    {
        NewGame();
        // One and a half seconds to the left reaches the candle at x -10, which the screen then
        // lists as lit.
        Run("hold a 1.5");
        Assert.Contains("object Candle1 (-10.00, -0.80)  lit", Screen);
        // under the low ceiling crouched, then on into the pit
        Run("hold d 3.5", "press s", "hold d 1.5", "release s", "hold d 4.5");
        Assert.True(P.transform.position.y < -2, "falls into the pit");
        // Six seconds cover both the fall below -200 and the return to the candle.
        Run("wait 6");
        Assert.InRange(X, -10.5f, -9.5f);
        Assert.Contains("PlayerIdleState", Line);
    }

    [Fact]
    public void Dashes_once_unlocked_with_its_sword_time_and_clone_variants()
    {
        Saved(1000);
        // Before Dash is unlocked the dash key does nothing, so X stays at the saved 0.
        Run("tap l", "wait 0.3");
        Assert.Equal(0, X, 2);

        Tree("Dash");
        // Dash costs 50 souls, taking 1000 down to 950.
        Assert.Contains("souls 950", Line);
        Run("tap l");
        Assert.Contains("PlayerDashState", Line);
        Run("wait 0.3");
        // A plain dash carries the player between 3.5 and 5 units.
        Assert.InRange(X, 3.5f, 5);
        Is<PlayerIdleState>();

        Tree("SwordTimeDash");
        Assert.Equal(DashType.SwordTime, Skills.dash.dashType);
        // The one-second wait lets the dash come off cooldown before the next tap.
        Run("wait 1", "tap l", "wait 0.3");
        Assert.InRange(X, 8, 10);

        // SwordTimeDash is locked again with a right click before CloneDash, because the two
        // conflict.
        Tree("SwordTimeDash right", "CloneDash");
        Assert.Equal(DashType.Clone, Skills.dash.dashType);
        Run("wait 1", "tap l");
        Assert.Contains("object Clone(Clone) (9.", Screen);
        Run("wait 6");
        Assert.DoesNotContain("Clone(Clone)", Screen);
    }

    [Fact]
    public void A_sword_time_dash_sends_the_enemies_nearby_into_their_past()
    {
        Saved(1000);
        Tree("Dash", "SwordTimeDash");
        // The sword time dash is used where the enemies are, so Past Crystal objects appear.
        ToTheEnemies();
        Run("tap l");
        Assert.Contains("object Past Crystal(Clone)", Screen);
        var past = UnityEngine.Object.FindObjectsOfType<SwordTime_Skill_Controller>();
        // Each SwordTime controller points at an enemy that is still in the scene.
        Assert.All(past, p => Assert.Contains(p.enemy, Enemies));
    }

    [Fact]
    public void Slides_out_of_a_dash_and_stays_crouched_while_the_key_is_held()
    {
        Saved(1000);
        Tree("Dash");
        // Pressing down right after the dash tap turns the dash into a slide.
        Run("tap l", "press s");
        Assert.Contains("PlayerSlideState", Line);
        Run("wait 0.4");
        Assert.Contains("PlayerKeepDownState", Line);
        // The slide ends crouched 4 to 7 units along, further than the 3.5 to 5 of a plain dash.
        Assert.InRange(X, 4, 7);
        Run("release s");
        Assert.Contains("PlayerIdleState", Line);
    }

    [Fact]
    public void Aims_and_throws_each_sword_type()
    {
        Saved(1000);
        // With no sword skill unlocked, holding the throw key does nothing.
        Run("hold u 0.3");
        Is<PlayerIdleState>();
        Assert.DoesNotContain("Sword(Clone)", Screen);

        // Each pass locks the previous sword with a right click and unlocks the next; WoodSword is
        // unlocked before the first.
        foreach (var (unlock, type) in new[] { (new[] { "WoodSword", "InfSword" }, SwordType.InfSword),
            (new[] { "InfSword right", "LightingSword" }, SwordType.LightingSword), (new[] { "LightingSword right", "BounceSword" }, SwordType.BounceSword) })
        {
            // Seven seconds let the previous pass's sword finish and the throw come off cooldown.
            Run("wait 7");
            Tree(unlock);
            Assert.Equal(type, Skills.swordThrow.swordType);
            Run("press u", "wait 0.3");
            Assert.Contains("PlayerAimSwordState", Line);
            // All the aiming dots show while aiming, and all of them hide after the throw.
            Assert.True(Skills.swordThrow.dots.All(d => d.activeSelf));
            Run("release u", "wait 0.3");
            Is<PlayerIdleState>();
            Assert.DoesNotContain(Skills.swordThrow.dots, d => d.activeSelf);
            var sword = UnityEngine.Object.FindObjectsOfType<SwordThrow_Skill_Controller>().Single();
            Assert.True(sword.transform.position.x > 2, "the sword flies ahead");
            Run("press u", "wait 0.3");   // cooling down, or the sword still out
            Is<PlayerIdleState>();
            Run("release u");
            // Lighting and bounce swords are also kept on the player as its current controller.
            if (type == SwordType.LightingSword) Assert.Same(sword, P.lightingSwordController);
            if (type == SwordType.BounceSword) Assert.Same(sword, P.bounceSwordController);
        }
    }

    [Fact]
    public void Catches_the_bounce_sword_when_it_comes_back()
    {
        Saved(1000);
        Tree("WoodSword", "BounceSword");
        ToTheEnemies();
        Run("hold u 0.2");
        bool caught = false;
        // Up to 300 frames at 1/60 second, which is five seconds, for the sword to come back.
        for (int i = 0; i < 300 && !caught; i++)
        {
            game.Wait(1 / 60f);
            caught = P.stateMachine.currentState is PlayerCatchSwordState;
        }
        Assert.True(caught, "the sword came back to the player");
        // At least one enemy lost health, so the sword hit something on its way.
        Assert.Contains(Enemies, e => e.stats.currentHealth < e.stats.maxHealth.GetValue());
        Run("wait 0.5");
        Is<PlayerIdleState>();
        Assert.DoesNotContain("Sword(Clone)", Screen);
        Run("wait 3", "press u", "wait 0.3");   // caught, it can be thrown again
        Is<PlayerAimSwordState>();
    }

    [Theory]
    [InlineData("Frozen")]
    [InlineData("Thundered")]
    [InlineData("Fired")]
    public void Throws_a_crystal_of_each_element_at_the_nearest_enemy(string _element)
    {
        Saved(1000);
        ToTheEnemies();
        Run("tap e");
        Assert.DoesNotContain("Crystal(Clone)", Screen);
        Tree("CrystalOre", _element);
        // The 0.1-second wait lets a crystal be ready after the unlock.
        Run("wait 0.1", "tap e");
        Assert.Contains("object Crystal(Clone)", Screen);
        // The index is -1 right after the throw; it is expected back at 0 about 2.6 seconds later.
        Assert.Equal(-1, Skills.crystal.currentIndex);
        var target = Skills.crystal.targets.Single();
        var crystal = UnityEngine.Object.FindObjectsOfType<CryStal_Skill_Controller>().Single();
        Assert.Equal(Skills.crystal.currentColor, crystal.GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(_element == "Frozen" ? Skills.crystal.frozenColor : _element == "Thundered" ? Skills.crystal.thunderedColor : Skills.crystal.firedColor,
            Skills.crystal.currentColor);
        Run("wait 0.6");
        Assert.True(target.stats.currentHealth < target.stats.maxHealth.GetValue(), "the crystal hit " + target.name);
        Run("wait 2");
        Assert.Equal(0, Skills.crystal.currentIndex);                  // the next crystal grows back
    }

    [Fact]
    public void Crystal_skill_unlocks_an_element_and_colours_the_head_crystals()
    {
        Saved(1000);
        Tree("CrystalOre", "Frozen");
        // 2.5 seconds give the head crystal time to grow, so the index reads 0.
        Run("wait 2.5");
        Assert.Equal(ElementsType.Frozen, Skills.crystal.elementsType);
        Assert.Equal(0, Skills.crystal.currentIndex);
        Assert.Equal(Skills.crystal.frozenColor, P.crystals[0].GetComponentInChildren<SpriteRenderer>().color);
        // Switching elements locks the previous one with a right click, and the head crystal
        // recolours at once.
        Tree("Frozen right", "Thundered");
        Assert.Equal(Skills.crystal.thunderedColor, P.crystals[0].GetComponentInChildren<SpriteRenderer>().color);
        Tree("Thundered right", "Fired");
        Assert.Equal(Skills.crystal.firedColor, P.crystals[0].GetComponentInChildren<SpriteRenderer>().color);
    }

    [Fact]
    public void Blackhole_hides_the_player_then_shrinks_away()
    {
        Saved(1000);
        Run("tap r");
        Is<PlayerIdleState>();
        Tree("Blackhole");
        Run("tap r", "wait 0.5");
        Assert.Contains("PlayerBlackholeState", Line);
        Assert.Contains("object Blackhole(Clone)", Screen);
        // The player's animated body is switched off for as long as the blackhole lasts.
        Assert.False(P.anim.gameObject.activeSelf);
        Run("wait 6");
        Assert.Contains("PlayerIdleState", Line);
        Assert.DoesNotContain("Blackhole(Clone)", Screen);
        Assert.True(P.anim.gameObject.activeSelf);
        Assert.False(Skills.blackhole.SkillReady());
    }

    [Fact]
    public void The_flask_equipped_from_the_character_panel_heals_then_cools_down()
    {
        Saved(0, 200);
        // Without the flask equipped, 1 does not heal.
        Run("tap 1");
        Assert.Contains("health 200/500", Line);
        Run("tap c", "click Canvas/Character/Stash/Slot1", "tap c");
        Assert.True(P.isEquippedFlask);
        Run("tap 1");
        // The flask heals 150, which is 30% of the 500 maximum, taking health from 200 to 350.
        Assert.Contains("health 350/500", Line);
        Run("wait 1", "tap 1");
        // One second later the flask is still cooling down; after six seconds in total it heals
        // again, and 350 plus 150 reaches exactly 500.
        Assert.Contains("health 350/500", Line);
        Run("wait 5", "tap 1");
        Assert.Contains("health 500/500", Line);
    }

    // the attacker is NaturalManager's own stats, the target the player's
    [Fact]
    public void Damage_follows_its_kind_defense_resistance_critical_miss_and_fragility()
    {
        NewGame();
        var nature = NaturalManager.instance.naturalStats;
        var target = P.playerStats;
        // Each hit resets health to 500 and sets the raw damage, so the return value is the damage
        // taken; the false result means the hit landed, since the miss below returns true.
        int Hit(DamageKind _kind, float _rate, int _damage)
        {
            target.currentHealth = 500;
            nature.damage.SetDefaultValue(_damage);
            Assert.False(nature.ConductControlAndDamage(target, _kind, _rate, DamageType.Regular));
            return 500 - target.currentHealth;
        }

        // A physical damage increase of 20 gives the ×1.2, and a reduction of 10 gives the ×0.9,
        // in the worked comments below.
        nature.physicsDamageIncrease.SetDefaultValue(20);
        target.physicalDamageReduction.SetDefaultValue(10);
        Assert.Equal(130, Hit(DamageKind.Physics, 1.5f, 100));         // (100 - 20 defense) x 1.5 x 1.2 x 0.9
        Assert.Equal(1, Hit(DamageKind.Physics, 1.5f, 10));            // not above the defense: 5 %
        nature.criticalChance.SetDefaultValue(100);
        nature.criticalPower.SetDefaultValue(50);
        Assert.Equal(141, Hit(DamageKind.Physics, 1, 100));            // (100 x 1.5 critical - 20) x 1.2 x 0.9
        Assert.Equal(180, Hit(DamageKind.Magic, 2, 100));              // 100 x (1 - 10 % resistance) x 2
        target.magicResistance.SetDefaultValue(95);
        int most = Hit(DamageKind.Magic, 1, 100);
        Assert.InRange(most, 5, 6);                                    // 100 x 5 %, rounded up
        target.magicResistance.SetDefaultValue(200);
        Assert.Equal(most, Hit(DamageKind.Magic, 1, 100));             // resistance counts at most 95 %
        Assert.Equal(300, Hit(DamageKind.Truth, 3, 100));              // truth ignores defense and resistance
        target.fragility.SetDefaultValue(50);
        Assert.Equal(150, Hit(DamageKind.Truth, 1, 100));              // fragility adds its percent

        target.currentHealth = 500;
        target.physicsAvoidance.SetDefaultValue(100);
        Assert.True(nature.ConductControlAndDamage(target, DamageKind.Physics, 1, DamageType.Regular));
        Assert.Equal(500, target.currentHealth);
        Assert.Contains(P.GetComponentsInChildren<TMPro.TextMeshProUGUI>(), t => t.text == "Miss");
    }

    [Fact]
    public void Ailments_wear_off_after_their_duration_and_react_with_each_other()
    {
        NewGame();
        var stats = P.playerStats;
        var nature = NaturalManager.instance;

        // Freezing stops the animator; it returns to speed 1 once NaturalManager's frozen duration
        // has passed.
        stats.ApplyFrozenAilment();
        Assert.Contains("ailments frozen", Line);
        Assert.Equal(0, P.anim.speed);
        Run("wait " + (nature.onceFrozenDuration + 0.2f));
        Assert.Contains("ailments none", Line);
        Assert.Equal(1, P.anim.speed);

        // Thunder cuts damage to 70%, rounded up: for example, a damage of 25 becomes 18.
        int damage = stats.damage.GetValue();
        stats.ApplyThunderedAilment();
        Assert.Equal((int)Math.Ceiling(damage * 0.7f), stats.damage.GetValue());
        Run("wait 2");
        // Overload undoes the thunder cut to damage and adds 50 fragility.
        stats.ApplyFiredAilment();                                     // thunder + fire: overload
        Assert.Contains("ailments fired,overloaded", Line);
        Assert.Equal(damage, stats.damage.GetValue());
        Assert.Equal(50, stats.fragility.GetValue());
        Run("wait " + (nature.onceFiredDuration + 0.2f));
        Assert.Contains("ailments none", Line);                       // fire wears off on its own time
        Assert.Equal(0, stats.fragility.GetValue());

        // Fire, then ice, then thunder stack up, and each new element adds its reaction to the
        // list.
        stats.ApplyFiredAilment();
        stats.ApplyFrozenAilment();                                    // fire + ice: melt
        Assert.Contains("ailments frozen,melted", Line);
        stats.ApplyThunderedAilment();                                 // ice + thunder: superconductivity
        Assert.Contains("ailments thundered,melted,superconducted", Line);
        Run("wait 4.5");
        Assert.Contains("ailments none", Line);
    }
}
