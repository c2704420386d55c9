/*
 * Drives Whispering Meadows through key commands sent with game.Run, then checks the enemies'
 * state names, stats, flags, drops and the Screen text against fixed timings and numbers. WalkTo,
 * Engage, Fight and Near build on one another. WalkTo holds a move key and jumps the pit between
 * the two grounds. Engage brings an enemy into aggro. Fight turns, closes in and strikes each
 * round until its condition holds. Near engages an enemy and leads it back to a chosen spot. Each
 * test starts from NewGame or Saved, uses these helpers, and polls conditions with Until under
 * time limits.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The normal enemies of "Whispering Meadows" and the player's death, played from the main menu with the keys.
public class EnemyTests : Play
{
    #region Playing
    // the pit between the two grounds, read from the level
    float PitLeft => Edge("World/Ground", 1);
    /// <summary>
    /// With side -1 this is the left edge of Ground2, and PitLeft is the right edge of Ground with
    /// side 1. For example, a ground centred at 10 with a collider 20 wide has its right edge at 20
    /// and its left edge at 0.
    /// </summary>
    float PitRight => Edge("World/Ground2", -1);
    float Edge(string _path, float _side)
    {
        var ground = game.Find(_path);
        return ground.transform.position.x + _side * ground.GetComponent<BoxCollider2D>().size.x / 2;
    }

    // the move key held, jumping twice over the pit
    void WalkTo(float _x) => WalkTo(() => _x);

    /// <summary>
    /// The target is read again every round, so a moving enemy or soul can be followed. The
    /// direction is fixed at the start, and the loop ends once the player is within 0.3 of the
    /// target or past it, when the stop condition holds, or after 2400 rounds. If the target equals
    /// X, dir is 0, so "a" is pressed and released at once.
    /// </summary>
    void WalkTo(Func<float> _target, Func<bool> _stop = null)
    {
        // Heading right, the player meets the pit at PitLeft; heading left, at PitRight.
        float x = _target(), dir = Math.Sign(x - X), edge = dir > 0 ? PitLeft : PitRight;
        string key = dir > 0 ? "d" : "a";
        bool jumped = false;
        game.Run("press " + key);
        for (int i = 0; i < 60 * 40 && (x - X) * dir > 0.3f && (_stop == null || !_stop()); i++, x = _target())
        {
            // The first jump comes when the player is grounded, the pit edge is ahead by less than
            // 1.2, and the target lies beyond it. For example, heading right with the edge at 20,
            // X at 19.2 and the target at 30, the gap of 0.8 triggers tap k. While airborne and no
            // longer rising fast (vy < 1) with jumps left, k is tapped again for the second jump.
            // Otherwise the loop waits one frame.
            if (!jumped && P.isGrounded && (edge - X) * dir > 0 && (edge - X) * dir < 1.2f && (x - edge) * dir > 0)
            {
                game.Run("tap k");
                jumped = true;
            }
            else if (jumped && !P.isGrounded && P.rb.velocity.y < 1 && P.jumpRestTimes > 0)
                game.Run("tap k");
            else
                game.Wait(Game.FrameTime);
            // jumped resets only after landing beyond the edge, so a later crossing of the pit can
            // jump again.
            if (jumped && P.isGrounded && (X - edge) * dir > 0) jumped = false;
        }
        game.Run("release " + key);
    }

    // walks into the enemy's sight, a few steps in front of it, striking it if it still does not notice
    void Engage(Enemy _enemy)
    {
        // The target is 5 units ahead of the way the enemy faces, where facingRight multiplies the
        // 5. For example, an enemy at 30 with facingRight 1 gives 35. The walk stops as soon as
        // the enemy is aggroed.
        WalkTo(() => _enemy.transform.position.x + _enemy.facingRight * 5, () => _enemy.isInAggro);
        // If sight alone does not aggro it within a second, striking it for up to 10 s must.
        if (!Until(() => _enemy.isInAggro, 1)) Fight(() => _enemy, () => _enemy.isInAggro, 10);
    }

    // faces the enemy, steps into reach and swings until the condition holds
    bool Fight(Func<Component> _target, Func<bool> _done, float _seconds = 30)
    {
        // The loop runs at most _seconds × 10 rounds, each ending with a 0.07 s wait, and checks
        // _done before each round.
        for (int i = 0; i < _seconds * 10 && !_done(); i++)
        {
            var enemy = _target();
            // The target is read each round through the Func, so a destroyed enemy compares equal
            // to null and ends the loop.
            if (enemy == null) break;
            float dx = enemy.transform.position.x - X;
            string toward = dx > 0 ? "d" : "a";
            // Facing away, a 0.1 s hold turns the player. Farther than 1.7, the player holds
            // toward the enemy for (|dx| − 1.2) / 7 s, clamped to 0.05–0.5. For example, dx 2
            // gives about 0.114 s and dx 8.2 is clamped to 0.5 s. InvariantCulture keeps a decimal
            // point in the command. Within reach, j strikes.
            if (dx * P.facingRight < 0) game.Run("hold " + toward + " 0.1");
            else if (Mathf.Abs(dx) > 1.7f) game.Run("hold " + toward + " " + Mathf.Clamp((Mathf.Abs(dx) - 1.2f) / 7, 0.05f, 0.5f).ToString(System.Globalization.CultureInfo.InvariantCulture));
            else game.Run("tap j");
            game.Wait(0.07f);
        }
        // The condition is checked again after the last round, so a hit landed in that round still
        // counts.
        return _done();
    }

    /// <summary>
    /// A destroyed enemy counts as dead.
    /// </summary>
    static bool Dead(Enemy _enemy) => _enemy == null || _enemy.stats.isDead;

    // the enemy engaged and led back to where the player stands (clear of the candle at 60, which stops what is thrown),
    // faced once it comes within the distance
    T Near<T>(float _stand, float _distance) where T : Enemy
    {
        // The enemy is engaged first, so it follows the player back to _stand. The method fails
        // unless it comes within _distance in 10 s, and a short hold of d turns the player if it
        // faces away.
        var enemy = Enemy<T>();
        Engage(enemy);
        WalkTo(_stand);
        Assert.True(Until(() => Mathf.Abs(enemy.transform.position.x - X) < _distance, 10));
        if ((enemy.transform.position.x - X) * P.facingRight < 0) Run("hold d 0.1");
        return enemy;
    }

    // an ailment or reaction by its flag's name: Frozen, Thundered, Fired, Melted, Superconducted, Overloaded
    static bool Has(Enemy _enemy, string _ailment) => (bool)typeof(CharacterStats).GetField("is" + _ailment).GetValue(_enemy.stats);

    static SkillManager Skills => SkillManager.instance;
    #endregion

    /// <summary>
    /// The skeleton must first idle, then patrol more than 2 units from its spawn, and once
    /// aggroed, chase, attack and hit the player.
    /// </summary>
    [Fact]
    public void Skeleton_patrols_detects_chases_and_hits_the_player()
    {
        NewGame();
        var skeleton = Enemy<Skeleton>();
        float start = skeleton.transform.position.x;
        Assert.Equal("SkeletonIdleState", State(skeleton));
        Assert.True(Until(() => State(skeleton) == "SkeletonMoveState", 6));
        Assert.True(Until(() => Mathf.Abs(skeleton.transform.position.x - start) > 2, 3));

        Engage(skeleton);
        Assert.True(skeleton.isInAggro);
        // This point is 6 units past the skeleton on the player's side, so walking there leaves it
        // behind and it must chase.
        float away = skeleton.transform.position.x + (X > skeleton.transform.position.x ? 6 : -6);
        WalkTo(away);
        Assert.True(Until(() => State(skeleton) == "SkeletonBattleMoveState", 3));
        Assert.True(Until(() => Mathf.Abs(skeleton.transform.position.x - X) < 2.5f, 5));
        Assert.True(Until(() => State(skeleton) == "SkeletonBattleAttackState", 5));
        Assert.True(Until(() => skeleton.hitPlayer, 3));
        // Starting health is 500, so one hit of 80 against 20 defense leaves 440.
        Assert.True(Health <= 440);   // (80 - 20 defense) a hit
    }

    [Fact]
    public void Skeleton_takes_the_combo_dies_fades_out_drops_and_pays_its_souls()
    {
        NewGame();
        var skeleton = Enemy<Skeleton>();
        Engage(skeleton);
        // Below 300 it must already be in a battle state. The fight then goes on until it is dead.
        Assert.True(Fight(() => skeleton, () => skeleton.stats.currentHealth < 300, 15));
        Assert.StartsWith("SkeletonBattle", State(skeleton));   // a hit turns it on the player
        Assert.True(Fight(() => skeleton, () => Dead(skeleton)));
        Assert.Equal("SkeletonDeadState", State(skeleton));
        Assert.Equal(50, Souls);
        // The dead enemy moves to the UnableSelect layer, drops Bone, fades below half alpha, is
        // destroyed, and leaves the Screen listing.
        Assert.Equal(LayerMask.NameToLayer("UnableSelect"), skeleton.gameObject.layer);
        Assert.NotEmpty(Lying("Bone"));
        Assert.True(Until(() => skeleton.spriteRenderer.color.a < 0.5f, 2));
        Assert.True(Until(() => skeleton == null, 3));
        Assert.DoesNotContain("enemy Skeleton", Screen);
    }

    [Fact]
    public void Skeleton_is_countered_stunned_and_recovers()
    {
        NewGame();
        WalkTo(23);   // the gril's souls pay for the parry
        var gril = Enemy<Gril>();
        Assert.True(Fight(() => gril, () => Dead(gril)));
        Assert.Equal(50, Souls);
        Tree("WoodenParry");
        Assert.Equal(ParryType.Wooden, SkillManager.instance.parry.parryType);
        Assert.True(Until(() => SkillManager.instance.parry.SkillReady(), 4));

        var skeleton = Enemy<Skeleton>();
        Engage(skeleton);
        // The CounterWindow object is active only while the skeleton's attack can be countered,
        // and the parry with n must land inside it.
        var window = game.Find("World/Skeleton/EnemyLevel/CounterWindow");
        Assert.True(Until(() => window.activeSelf, 20));
        if ((skeleton.transform.position.x - X) * P.facingRight < 0) game.Run("hold " + (skeleton.transform.position.x > X ? "d" : "a") + " 0.1");
        int health = Health;
        // A parry inside the window stuns the skeleton within 0.5 s, hurts it, costs the player
        // nothing and closes the window.
        game.Run("tap n");
        Assert.True(Until(() => State(skeleton) == "SkeletonStunState", 0.5f));
        Assert.Equal(health, Health);
        Assert.True(skeleton.stats.currentHealth < 300);
        Assert.False(window.activeSelf);

        // The stun is still on after 1.4 s and ends within the next 0.3 s. busyForStunReturn is
        // then set and clears within 0.6 s.
        game.Wait(1.4f);
        Assert.Equal("SkeletonStunState", State(skeleton));
        Assert.True(Until(() => State(skeleton) != "SkeletonStunState", 0.3f));
        Assert.True(skeleton.busyForStunReturn);
        Assert.True(Until(() => !skeleton.busyForStunReturn, 0.6f));
    }

    [Fact]
    public void An_enemy_out_of_sight_leaves_aggro_when_its_timer_runs_out()
    {
        NewGame();
        var skeleton = Enemy<Skeleton>();
        Engage(skeleton);
        WalkTo(PitLeft - 6);   // over the pit, out of its sight
        Assert.False(skeleton.detectedPlayer);
        Assert.True(skeleton.isInAggro);
        // Out of sight, the aggro is held by aggroStateTimer. It is still on 0.5 s later and must
        // run out within 8 s, returning the skeleton to idle.
        Assert.InRange(skeleton.aggroStateTimer, 0.5f, 8);
        game.Wait(0.5f);
        Assert.True(skeleton.isInAggro);
        Assert.True(Until(() => !skeleton.isInAggro, 8));
        Assert.Equal("SkeletonIdleState", State(skeleton));
        Assert.False(skeleton.detectedPlayer);
    }

    [Fact]
    public void Gril_walks_and_turns_and_dies_to_the_combo_paying_its_souls()
    {
        NewGame();
        var gril = Enemy<Gril>();
        // Its facing is recorded so a turn within 6 s can be seen.
        float facing = gril.facingRight;
        Assert.Equal("GrilMoveState", State(gril));
        Assert.True(Until(() => gril.facingRight != facing, 6));
        WalkTo(23);
        Assert.True(Fight(() => gril, () => Dead(gril)));
        Assert.Equal(50, Souls);
        Assert.NotEmpty(Lying("Wild Flower"));
        Assert.True(Until(() => gril == null, 4));   // stopped and faded out
        // The kill and the 50 souls must survive a save and continue.
        SaveAndContinue();
        Assert.DoesNotContain("enemy Gril", Screen);
        Assert.Equal(50, Souls);
    }

    [Fact]
    public void Large_slime_splits_into_medium_then_small_slimes()
    {
        NewGame();
        WalkTo(50);
        // Single also requires exactly one slime in the scene before the split.
        var large = Object.FindObjectsOfType<Slime>().Single();
        Assert.Equal(SlimeSize.Large, large.slimeSize);
        Assert.True(Fight(() => large, () => Dead(large)));
        // The large slime's death must yield two medium children within 1 s, both aggroed, and
        // drop Slime Gel. One medium child must in turn yield two small slimes.
        Assert.True(Until(() => large.children.Count == 2, 1));
        Assert.All(large.children, s => Assert.Equal(SlimeSize.Medium, s.slimeSize));
        Assert.All(large.children, s => Assert.True(s.isInAggro));
        Assert.NotEmpty(Lying("Slime Gel"));
        var medium = large.children[0];
        Assert.True(Fight(() => medium, () => Dead(medium)));
        Assert.True(Until(() => medium.children.Count == 2, 1));
        Assert.All(medium.children, s => Assert.Equal(SlimeSize.Small, s.slimeSize));
        Assert.True(Souls >= 100);   // 50 a slime, whatever its size
        // At least two small slimes must exist in the scene at the end.
        Assert.True(Object.FindObjectsOfType<Slime>().Count(x => x.slimeSize == SlimeSize.Small) >= 2);
    }

    [Fact]
    public void An_aggroed_slime_walks_up_to_the_player_and_attacks()
    {
        Saved(0, 500, 62);
        var slime = Enemy<Slime>();
        // A strike aggroes the slime. Holding a for 1 s then draws it into its walk, which must
        // pass directly into its attack and cost the player health.
        Run("tap j");
        Assert.True(Until(() => slime.isInAggro, 1));
        Run("hold a 1");
        Assert.True(Until(() => State(slime) == "SlimeMoveState", 3));
        Assert.True(Until(() => State(slime) != "SlimeMoveState", 8));
        Assert.Equal("SlimeAttackState", State(slime));   // straight from its walk
        Assert.True(Until(() => Health < 500, 2));
    }

    [Fact]
    public void NightBorne_charges_its_strike_while_calm_and_booms_on_death()
    {
        NewGame();
        var night = Enemy<NightBorne>();
        // Staying 12 units to its left keeps it calm while currentAttackRate builds to 2.5.
        WalkTo(() => night.transform.position.x - 12);
        Assert.True(Until(() => night.currentAttackRate >= 2.5f, 10));
        Engage(night);
        int before = Health;
        // The poll records Health each time until the rate falls below 2.5, so before holds the
        // health just ahead of the charged strike.
        Assert.True(Until(() => { if (night.currentAttackRate < 2.5f) return true; before = Health; return false; }, 10));
        Assert.InRange(before - Health, 100, 150);   // (60 - 20 defense) x 2.5, with the thunder it brings
        Assert.True(P.stats.isThundered);
        // The rate falls back to 1 after the strike.
        Assert.Equal(1f, night.currentAttackRate);
        Assert.True(Fight(() => night, () => Dead(night), 40));
        // Its death pays 200 souls. Within 1 s the boom lowers the player's health and sets the
        // player's fragility to 15.
        Assert.Equal(200, night.enemyStats.soulsDropAmount.GetValue());
        Assert.True(Souls >= 200);
        int atDeath = Health;
        Assert.True(Until(() => Health < atDeath, 1));
        Assert.Equal(15, P.stats.fragility.GetValue());
        Assert.NotEmpty(Lying("Crystal Shard"));
        // Once the fade starts, alpha is still above 0.6 after 0.2 s, and the object is gone
        // within 4 s.
        Assert.True(Until(() => night.spriteRenderer.color.a < 1, 3));   // the death clip over, it fades once, at its own pace
        game.Wait(0.2f);
        Assert.True(night.spriteRenderer.color.a > 0.6f);
        Assert.True(Until(() => night == null, 4));
    }

    [Fact]
    public void Necromancer_casts_its_ball_mirror_and_heal_and_is_stunned_when_the_mirror_breaks()
    {
        NewGame();
        var necro = Enemy<Necromancer>();
        WalkTo(() => necro.transform.position.x - 12);
        // Kept 12 units away, it fills skillQueue with 1, 2 and 3 in that order.
        Assert.True(Until(() => necro.skillQueue.Count == 3, 10));
        Assert.Equal(new[] { 1, 2, 3 }, necro.skillQueue);
        Engage(necro);
        // These flags build up with |= over every poll of the fight's condition. healed catches
        // any rise in health between two polls, so health is updated each time.
        bool ball = false, mirror = false, healed = false;
        int health = necro.stats.currentHealth;
        // the mirror shares the necromancer's wounds until it breaks, which stuns it and ends its mirrors
        Assert.True(Fight(() => necro, () =>
        {
            ball |= Object.FindObjectsOfType<MagicBall_Controller>().Any();
            mirror |= necro.magicMirrorController != null;
            healed |= necro.stats.currentHealth > health;
            health = necro.stats.currentHealth;
            return State(necro) == "NecromanceStunState";
        }, 20));
        Assert.True(ball);
        Assert.True(mirror);
        Assert.True(healed);
        Assert.True(Health < 500);
        // After the mirror breaks, no mirror controller remains, no new one can be made, entry 2
        // is gone from the queue, and the stun ends in idle within 2 s.
        Assert.Null(necro.magicMirrorController);
        Assert.False(necro.canGenerateMagicMirror);
        Assert.DoesNotContain(2, necro.skillQueue);
        Assert.True(Until(() => State(necro) == "NecromancerIdleState", 2));
    }

    [Fact]
    public void A_killed_enemy_stays_dead_after_save_and_continue()
    {
        NewGame();
        var skeleton = Enemy<Skeleton>();
        Engage(skeleton);
        Assert.True(Fight(() => skeleton, () => Dead(skeleton)));
        Assert.True(Until(() => skeleton == null, 4));
        SaveAndContinue();
        string screen = Screen;
        // The Screen must open with the level name, list no skeleton, and still list the gril.
        Assert.StartsWith("Whispering Meadows", screen);
        Assert.DoesNotContain("enemy Skeleton", screen);
        Assert.Contains("enemy Gril", screen);
        Assert.Equal(50, Souls);
    }

    [Fact]
    public void The_player_dies_leaves_the_souls_revives_at_a_lit_candle_and_takes_them_back()
    {
        NewGame();
        // The gril's 50 souls are carried past the lit candle at 60 to 62, and the NightBorne is
        // left to kill the player within 60 s.
        WalkTo(23);
        var gril = Enemy<Gril>();
        Assert.True(Fight(() => gril, () => Dead(gril)));
        Assert.Equal(50, Souls);
        WalkTo(62);
        Assert.Contains("object Candle2 (60.00, -0.80)  lit", Screen);
        Engage(Enemy<NightBorne>());
        Assert.True(Until(() => P.stats.isDead, 60));
        float fell = X;
        Assert.Equal("PlayerDeadState", P.stateMachine.currentState.GetType().Name);
        // Dying empties the player's souls into GameManager's lostSoulAmount.
        Assert.Equal(0, Souls);
        Assert.Equal(50, GameManager.instance.lostSoulAmount);

        game.Run("tap x");
        Assert.Contains("Canvas/Options/Save: button", Screen);
        var save = game.Find("Canvas/Options/Save");
        // The Save button is clicked by sending pointer down, up and click in that order.
        foreach (var kind in new[] { PointerKind.Down, PointerKind.Up, PointerKind.Click }) EngineHost.SendPointer(save, kind);
        Assert.Equal(60, X, 1);   // at the second candle, the nearest lit one, before the menu comes up
        Assert.Equal(500, Health);
        Assert.Equal("PlayerIdleState", P.stateMachine.currentState.GetType().Name);

        game.Wait(1);
        Continue();
        Assert.Equal(60, X, 1);
        // After continuing, exactly one soul object must hold the 50 souls where the player fell,
        // to one decimal place.
        var soul = Object.FindObjectsOfType<SoulController>().Single();
        Assert.Equal(50, soul.soulAmount);
        Assert.Equal(fell, soul.transform.position.x, 1);
        Assert.Equal(0, Souls);
        // Once the soul is destroyed, the target becomes X, which ends the walk. The walk also
        // stops as soon as any souls are picked up.
        WalkTo(() => soul == null ? X : soul.transform.position.x, () => Souls > 0);
        Assert.Equal(50, Souls);
        Assert.Equal(0, GameManager.instance.lostSoulAmount);
        Assert.True(Until(() => soul == null, 2));
    }

    #region The player's skills on the enemies
    /// <summary>
    /// Each row gives the ailment flag, its duration in seconds, and the sprite name the health bar
    /// shows.
    /// </summary>
    [Theory]
    [InlineData("Frozen", 2f, "Frozen")]
    [InlineData("Thundered", 4f, "Thunder")]
    [InlineData("Fired", 3f, "Fire")]
    public void A_crystal_gives_the_skeleton_its_element_coloured_and_shown_until_it_wears_off(string _element, float _duration, string _icon)
    {
        Saved(1000);
        Tree("CrystalOre", _element);
        var skeleton = Near<Skeleton>(PitLeft - 3, 8);
        var fx = skeleton.entityFX;
        // The first element slot on the skeleton's health bar shows the ailment's icon and is
        // cleared when it wears off.
        var shown = game.Find("World/Skeleton/HealthBar/Element1").GetComponent<UnityEngine.UI.Image>();
        int health = skeleton.stats.currentHealth;
        Run("tap e");
        Assert.True(Until(() => Has(skeleton, _element), 1));
        // Timing starts once the flag is seen. The cast's own hit must already have lowered health
        // by then.
        float start = Time.time, x = skeleton.transform.position.x;
        Assert.True(skeleton.stats.currentHealth < health);
        game.Wait(0.2f);                                                           // past the thunder's strike
        health = skeleton.stats.currentHealth;
        Assert.True(Until(() => skeleton.stats.currentHealth < health, 0.3f));   // the element's burst
        Assert.StartsWith("SkeletonBattle", State(skeleton));
        // Each element has its colour effect: blue for Frozen, yellow for Thundered, red for
        // Fired.
        Assert.True(_element == "Frozen" ? fx.IsBlueColrFX() : _element == "Thundered" ? fx.IsYellowColorFX() : fx.IsRedColorFX());
        if (_element == "Frozen") Assert.Equal(0, skeleton.anim.speed);
        if (_element == "Thundered") Assert.Equal(56, skeleton.stats.damage.GetValue());   // 80 x 0.7
        if (_element == "Thundered") Assert.NotEmpty(Object.FindObjectsOfType<Thunder_Skill_Controller>());
        // A frozen skeleton does not move, to two decimal places.
        if (_element == "Frozen") Assert.Equal(x, skeleton.transform.position.x, 2);
        Assert.Equal(_icon, shown.sprite.name);

        // The ailment must wear off within duration − 0.2 to duration + 0.8 s. For example,
        // Frozen's 2 s gives 1.8 to 2.8 s. Colour, animation speed, damage and icon then return to
        // normal.
        Assert.True(Until(() => !Has(skeleton, _element), _duration + 1));
        Assert.InRange(Time.time - start, _duration - 0.2f, _duration + 0.8f);
        Assert.Equal(Color.white, skeleton.spriteRenderer.color);
        Assert.Equal(1, skeleton.anim.speed);
        Assert.Equal(80, skeleton.stats.damage.GetValue());
        Assert.Null(shown.sprite);
    }

    [Theory]
    [InlineData("Thundered", "Fired", "Overloaded")]
    [InlineData("Fired", "Frozen", "Melted")]
    [InlineData("Thundered", "Frozen", "Superconducted")]
    public void Two_crystal_elements_react_on_the_skeleton(string _first, string _second, string _reaction)
    {
        Saved(1000);
        Tree("CrystalOre", _first);
        var skeleton = Near<Skeleton>(PitLeft - 3, 8);
        Run("tap e");
        Assert.True(Until(() => Has(skeleton, _first), 1));
        // The second element is set up while the first is still on the skeleton. The second cast
        // waits until the crystal's currentIndex is back to 0.
        Tree(_first + " right", _second);
        Assert.True(Until(() => Skills.crystal.currentIndex == 0, 2.5f));
        Run("tap e");
        // The reaction removes the first element's flag and keeps the second's.
        Assert.True(Until(() => Has(skeleton, _reaction), 1));
        Assert.False(Has(skeleton, _first));
        Assert.True(Has(skeleton, _second));
        var stats = skeleton.stats;
        // Base stats are fragility 0, magic resistance 10 and defense 10. Overloaded raises
        // fragility to 50, Melted lowers magic resistance to 5, and Superconducted lowers defense
        // to 4, each restored within 4.5 s.
        Assert.Equal(_reaction == "Overloaded" ? 50 : 0, stats.fragility.GetValue());
        Assert.Equal(_reaction == "Melted" ? 5 : 10, stats.magicResistance.GetValue());
        Assert.Equal(_reaction == "Superconducted" ? 4 : 10, stats.defense.GetValue());
        Assert.False(stats.isDead);
        Assert.True(Until(() => !Has(skeleton, _reaction), 4.5f));
        Assert.Equal(0, stats.fragility.GetValue());
        Assert.Equal(10, stats.magicResistance.GetValue());
        Assert.Equal(10, stats.defense.GetValue());
    }

    [Fact]
    public void An_inf_sword_sticks_in_the_skeleton_holds_it_in_time_and_fades()
    {
        Saved(1000);
        Tree("WoodSword", "InfSword");
        var skeleton = Near<Skeleton>(PitRight + 1, 6);
        int health = skeleton.stats.currentHealth;
        // Holding u for 0.3 s throws the sword.
        Run("press u", "wait 0.3", "release u");
        SwordThrow_Skill_Controller sword = null;
        // The sword is found by its enemy field. It must be parented to the skeleton's
        // SwordParent, hurt it and stop its animation.
        Assert.True(Until(() => (sword = Object.FindObjectsOfType<SwordThrow_Skill_Controller>().FirstOrDefault(s => s.enemy == skeleton)) != null, 1));
        Assert.Same(skeleton.transform.Find("SwordParent"), sword.transform.parent);
        Assert.True(skeleton.stats.currentHealth < health);
        Assert.Equal(0, skeleton.anim.speed);
        float x = skeleton.transform.position.x;
        game.Wait(0.8f);
        // The skeleton must not move while held, to two decimal places.
        Assert.Equal(x, skeleton.transform.position.x, 2);
        Assert.True(Until(() => skeleton.anim.speed == 1, 0.5f));   // held for the sword's freeze duration, 1 s
        Assert.StartsWith("SkeletonBattle", State(skeleton));
        // The sword must be destroyed within 1.5 s after the hold ends.
        Assert.True(Until(() => sword == null, 1.5f));
    }

    [Fact]
    public void A_lighting_sword_is_let_fall_by_the_enemy_it_kills()
    {
        Saved(1000);
        Tree("WoodSword", "LightingSword");
        var gril = Enemy<Gril>();
        // The player follows to 2.5 units left of the gril, but never left of 22.5.
        WalkTo(() => Mathf.Max(22.5f, gril.transform.position.x - 2.5f));
        if ((gril.transform.position.x - X) * P.facingRight < 0) Run("hold d 0.1");
        Run("press u", "wait 0.3", "release u");
        Assert.True(Until(() => Dead(gril), 1));
        // The sword that killed the gril keeps it as enemy and is detached.
        var sword = P.lightingSwordController;
        Assert.Same(gril, sword.enemy);
        Assert.Null(sword.transform.parent);
        Assert.Equal(3, sword.GetComponent<Rigidbody2D>().gravityScale);   // let fall
    }

    [Fact]
    public void A_dash_clone_strikes_the_skeleton()
    {
        Saved(1000);
        Tree("Dash", "CloneDash");
        var skeleton = Near<Skeleton>(PitRight + 1, 2);
        int health = skeleton.stats.currentHealth;
        Run("tap l");
        // Single also requires exactly one clone from the dash. It must be attacking within 1 s
        // and hurt the skeleton within 1 s more.
        var clone = Object.FindObjectsOfType<Clone_Skill_Controller>().Single();
        Assert.True(Until(() => clone.isAttacking, 1));
        Assert.True(Until(() => skeleton.stats.currentHealth < health, 1));
        Assert.StartsWith("SkeletonBattle", State(skeleton));
    }

    [Fact]
    public void Striking_the_past_crystal_stuns_the_skeleton_and_leaves_it_fragile()
    {
        Saved(1000);
        Tree("Dash", "SwordTimeDash", "Fragile");
        var skeleton = Near<Skeleton>(PitRight + 1, 4);
        Run("tap l");
        // The dash leaves exactly one past crystal, tied to the skeleton. Fight strikes that
        // crystal itself until it disappears.
        var past = Object.FindObjectsOfType<SwordTime_Skill_Controller>().Single();
        Assert.Same(skeleton, past.enemy);
        int health = skeleton.stats.currentHealth;
        Assert.True(Fight(() => past, () => past.isDisappear, 3));
        Assert.Equal("SkeletonStunState", State(skeleton));
        Assert.True(skeleton.stats.currentHealth < health);
        // The skeleton is left stunned, hurt and at fragility 35, which drops back to 0 within 5.5
        // s.
        Assert.Equal(35, skeleton.stats.fragility.GetValue());
        Assert.True(Until(() => skeleton.stats.fragility.GetValue() == 0, 5.5f));
    }

    [Fact]
    public void The_blackhole_holds_the_skeleton_while_its_clones_strike_then_lets_it_go()
    {
        Saved(1000);
        Tree("Blackhole");
        var skeleton = Near<Skeleton>(PitRight + 1, 3);
        int health = skeleton.stats.currentHealth;
        Run("tap r");
        // Inside the hole the skeleton's animation stops and its position holds while clones hurt
        // it. When the controller is gone, the animation resumes and the skeleton is still alive.
        Assert.True(Until(() => skeleton.anim.speed == 0, 1.5f));
        float x = skeleton.transform.position.x;
        Assert.True(Until(() => skeleton.stats.currentHealth < health, 2));
        Assert.Contains("object Clone(Clone)", Screen);
        Assert.Equal(x, skeleton.transform.position.x, 2);
        Assert.True(Until(() => P.blackholeController == null, 6));
        Assert.Equal(1, skeleton.anim.speed);
        Assert.False(skeleton.stats.isDead);
    }

    [Fact]
    public void A_blackhole_opened_over_the_killed_skeleton_closes_and_lets_it_fade()
    {
        Saved(1000);
        Tree("Blackhole");
        var skeleton = Near<Skeleton>(PitRight + 1, 3);
        Assert.True(Fight(() => skeleton, () => Dead(skeleton)));
        Run("tap r");
        Assert.True(Until(() => P.blackholeController != null, 1));
        Assert.True(Until(() => P.blackholeController == null, 6));   // the dead is no target: no clone is sent, the hole closes
        Assert.True(Until(() => P.stateMachine.currentState is PlayerIdleState, 1));
        // The player's animator object must be active again after the hole closes.
        Assert.True(P.anim.gameObject.activeSelf);
        Assert.True(Until(() => skeleton == null, 4));
    }

    [Fact]
    public void A_frozen_slime_shatters_at_the_next_strike()
    {
        Saved(1000);
        Tree("CrystalOre", "Frozen");
        // The skeleton is killed first, before the slime is led to 76.
        var skeleton = Enemy<Skeleton>();
        Engage(skeleton);
        Assert.True(Fight(() => skeleton, () => Dead(skeleton)));
        var slime = Near<Slime>(76, 5);
        Run("tap e");
        Assert.True(Until(() => slime.stats.isFrozen, 1));
        game.Wait(0.5f);   // the burst
        int health = slime.stats.currentHealth;
        // The slime has more than 100 health at this point.
        Assert.True(health > 100);
        Assert.True(Fight(() => slime, () => slime.stats.currentHealth < health, 2));
        Assert.True(slime.stats.isDead);                                // one strike, whatever its health
        Assert.False(slime.stats.isFrozen);
        // The shatter clears the freeze, leaves canFrozen false, and the dead slime still splits
        // into two.
        Assert.False(slime.stats.canFrozen);
        Assert.True(Until(() => slime.children.Count == 2, 1));
    }
    #endregion
}
