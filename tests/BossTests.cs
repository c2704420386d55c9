using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The boss levels, entered from the main menu through their signs and played with the keys.
public class BossTests : Play
{
    #region Playing
    // a saved game three steps before the sign of the scene before, the flask worn, continued from the main menu, then out through the sign
    void Arrive(string _from, float _signX)
    {
        Save(_from, new Vector2(_signX - 3, -1), _equipment: "herb_flask");
        game = new Game(dir);
        Continue(2);
        // 0.5 s at 7 units a second is 3.5 units, enough to cover the three steps to the sign.
        game.Run("hold d 0.5");
        game.Run("tap f");
        game.Wait(1);
    }

    /// <summary>
    /// The flag is read by name and unboxed, so a flag that is not a bool throws here.
    /// </summary>
    static bool Story(string _flag) => (bool)B.Get(Talk_UI.instance, _flag);

    void ToKuiLong() => Arrive("Whispering Meadows", 110);
    void ToCastle() => Arrive("Place of Cultivation", 90);

    static BlueFire[] Fires => Object.FindObjectsOfType<BlueFire>();
    /// <summary>
    /// A faded enemy sits below -50; anything higher is on screen and can be fought.
    /// </summary>
    static bool Visible(Enemy _enemy) => _enemy.transform.position.y > -50;

    /// <summary>
    /// Runs every frame, so the flask is drunk during plain waits too, not only in fights.
    /// </summary>
    protected override void EachFrame() => Drink();

    // the flask, whenever a drink's worth of health (75) is lost
    void Drink()
    {
        // 500 - 75 = 425, so a drink taken any higher would heal past full. The flask is used only
        // while its cooldown timer is below zero.
        if (Health <= 425 && P.flaskCooldownTimer < 0) game.Run("tap 1");
    }

    void WalkTo(float _x)
    {
        string key = _x > X ? "d" : "a";
        // Walking covers 7 units a second, so the hold lasts the distance over 7: from 3 to 33 is
        // 30 / 7, about 4.3 s. The invariant culture keeps a point as the decimal mark in any
        // locale.
        game.Run("hold " + key + " " + (Mathf.Abs(_x - X) / 7).ToString(CultureInfo.InvariantCulture));
    }

    // faces the enemy, steps into reach and swings, until the condition holds (an enemy out of sight is waited for);
    // a wary player waits in reach of an enemy ready to strike, steps back from his strike, then closes in and swings
    bool Fight(Func<Enemy> _target, Func<bool> _done, float _seconds = 30, bool _wary = false)
    {
        bool dodged = false;
        // The budget is counted in rounds, ten for each second asked for. Each round waits at
        // least 0.07 s on top of any hold, so a fight can run longer than the seconds given.
        for (int i = 0; i < _seconds * 10 && !_done(); i++)
        {
            var enemy = _target();
            // A destroyed enemy reads as null, and the fight ends with its result taken from the
            // condition.
            if (enemy == null) break;
            float dx = enemy.transform.position.x - X;
            string toward = dx > 0 ? "d" : "a";
            // A dodge counts only for the strike it answered. Once the enemy stops attacking, the
            // flag clears, so the next strike can be dodged again.
            dodged &= enemy.isAttacking;
            bool ready = _wary && !dodged && !enemy.busyForAttackReturn;
            // A wary player who is not waiting on a strike closes the whole gap, less one unit, in
            // one hold at 7 units a second. At 4 units away that is (4 - 1) / 7, about 0.43 s, and
            // never less than 0.05 s. Otherwise he creeps in 0.05 s steps.
            float step = _wary && !ready ? Mathf.Max(0.05f, (Mathf.Abs(dx) - 1f) / 7) : 0.05f;
            Drink();
            if (!Visible(enemy)) game.Wait(0.05f);
            else if (ready && enemy.isAttacking)
            {
                dodged = true;
                // Steps back away from the enemy and waits out the step before looking again.
                game.Run("hold " + (dx > 0 ? "a" : "d") + " 0.15");
                game.Wait(0.15f);
            }
            else if (dx * P.facingRight < 0 || Mathf.Abs(dx) > (ready ? 2.2f : _wary ? 2f : 1.7f))
                game.Run("hold " + toward + " " + step.ToString(CultureInfo.InvariantCulture));
            else if (!ready) game.Run("tap j");
            game.Wait(0.07f);
        }
        // The condition is read once more, so a fight ended by the target vanishing still passes
        // if the condition holds.
        return _done();
    }

    // the souls of the blue fires pay for the parry, unlocked in the skill tree
    void UnlockParry()
    {
        Tree("WoodenParry");
        Assert.Equal(ParryType.Wooden, SkillManager.instance.parry.parryType);
    }

    // seated KuiLong sees the player walk past him, calls his fires, and is beaten once
    KuiLong ToPhaseTwo()
    {
        ToKuiLong();
        WalkTo(33);
        var boss = Enemy<KuiLong>();
        Assert.True(Until(() => Fires.Length == 1, 8));
        Assert.True(Fight(() => boss, () => State(boss) == "A_ReviveState"));
        Assert.True(Until(() => State(boss) == "B_LargeAttackState", 3));
        return boss;
    }

    /// <summary>
    /// The lines of one boss bar, joined; empty when the level has no bar with that number.
    /// </summary>
    string Bar(int _i) => string.Join("\n", Screen.Split('\n').Where(l => l.StartsWith("Canvas/HUD/Boss" + _i + "/")));
    #endregion

    #region Place of Cultivation
    [Fact]
    public void KuiLong_seated_calls_blue_fires_beside_the_player_while_he_has_calls_left()
    {
        ToKuiLong();
        Assert.StartsWith("Place of Cultivation", Screen);
        var boss = Enemy<KuiLong>();
        Assert.Equal("A_IdleState", State(boss));
        game.Wait(6);
        Assert.Empty(Fires);   // he faces away and has not seen the player

        WalkTo(34);
        Assert.True(Until(() => boss.isInAggro, 1));
        Assert.True(Until(() => State(boss) == "A_SkillState", 1));
        Assert.True(Until(() => Fires.Length == 1, 2));
        // The first fire appears 2.5 units from the player.
        Assert.Equal(2.5f, Mathf.Abs(Fires[0].transform.position.x - X), 1);
        // Each call spends one of his three: two are left after the first fire, and none after the
        // third.
        Assert.Equal(2, boss.restBlueFireCallTimes);
        Assert.True(Until(() => Fires.Length == 3, 14));
        Assert.Equal(0, boss.restBlueFireCallTimes);
        game.Wait(8);
        Assert.Equal(3, Fires.Length);
        Assert.Equal("A_IdleState", State(boss));
        Assert.Equal(3, Screen.Split('\n').Count(l => l.StartsWith("enemy Blue Fire")));
    }

    [Fact]
    public void A_blue_fire_fades_in_idles_walks_attacks_fades_when_hit_reappears_behind_and_dies()
    {
        ToKuiLong();
        WalkTo(34);
        Assert.True(Until(() => Fires.Length == 1, 3));
        var fire = Fires[0];
        foreach (var state in new[] { "C_FadeInState", "C_IdleState", "C_MoveState", "C_AttackState", "C_FadeAwayState" })
            Assert.True(Until(() => State(fire) == state, 4), state);
        Assert.True(Health < 500);
        Assert.True(Until(() => !Visible(fire), 1));
        Assert.True(Until(() => State(fire) == "C_FadeInState", 3));
        Assert.Equal(X - P.facingRight * 1.5f, fire.transform.position.x, 1);   // behind the player

        Assert.True(Until(() => State(fire) == "C_IdleState", 1));
        // One hit is enough; a struck fire fades away at once.
        Assert.True(Fight(() => fire, () => fire.stats.currentHealth < fire.stats.maxHealth.GetValue(), 5));
        Assert.True(Until(() => State(fire) == "C_FadeAwayState", 0.5f));
        Assert.True(Until(() => State(fire) == "C_FadeInState", 4));
        Assert.Equal(X - P.facingRight * 1.5f, fire.transform.position.x, 1);

        var dead = new HashSet<BlueFire>();   // the fire fought, and any other that stood where it stood
        Assert.True(Fight(() => fire, () => { dead.UnionWith(Fires.Where(f => f.stats.isDead)); return fire.stats.isDead; }, 40));
        Assert.Contains(fire, dead);
        Assert.Equal(dead.Sum(f => f.enemyStats.soulsDropAmount.GetValue()), Souls);   // each dead fire's souls
        Assert.True(Until(() => fire == null, 4));
    }

    [Fact]
    public void KuiLongs_first_defeat_revives_him_into_phase_two_absorbing_the_fires()
    {
        ToKuiLong();
        WalkTo(33);
        var boss = Enemy<KuiLong>();
        Assert.True(Until(() => Fires.Length == 2, 9));
        Assert.True(Fight(() => boss, () => State(boss) == "A_ReviveState"));
        Assert.True(boss.stats.invincibleState);
        Assert.True(Fires.All(f => f.need2Dead));
        // The revival refills him to 450.
        Assert.True(Until(() => boss.stats.currentHealth == 450, 3));
        Assert.True(Until(() => State(boss) == "B_LargeAttackState", 1));
        Assert.True(Until(() => Fires.All(f => f.stats.isDead && Visible(f)), 2));   // lined up beside him, dying
        Assert.True(Until(() => !boss.isReviveLargeAttack, 1.5f));
        // Two fires were absorbed, giving 1 + 2 x 0.2 = 1.4. A hit landed during the large attack
        // adds a third step, giving 1.6.
        Assert.Equal(boss.hitPlayer ? 1.6f : 1.4f, boss.currentSpeed, 2);   // a step faster for each fire absorbed, and for a hit
        Assert.False(boss.stats.invincibleState);
        Assert.False(boss.sit.gameObject.activeSelf);
        Assert.True(Until(() => Fires.Length == 0, 3));
        Assert.Contains("Canvas/HUD/Boss1/White: slider 450.00 of 450.00", Bar(1));
    }

    [Fact]
    public void Phase_two_walks_attacks_fades_and_reappears_behind_the_player()
    {
        var boss = ToPhaseTwo();
        Assert.True(Until(() => State(boss) == "B_FadeAwayState", 3));
        Assert.True(Until(() => State(boss) == "B_FadeInState", 4));
        Assert.Equal(X - P.facingRight * 2.5f, boss.transform.position.x, 1);
        Assert.True(Until(() => State(boss) == "B_MoveState", 2));
        float x = boss.transform.position.x;
        Assert.True(Until(() => State(boss) == "B_AttackState", 3));
        Assert.NotEqual(x, boss.transform.position.x);
        int before = Health;
        Assert.True(Until(() => Health < before, 1));
        Assert.True(Until(() => State(boss) == "B_FadeAwayState", 1.5f));   // a strike that lands is followed by a fade
    }

    [Fact]
    public void Phase_two_answers_a_heavy_hit_with_a_fade_and_a_large_attack()
    {
        var boss = ToPhaseTwo();
        // The fight starts only once the opening large attack is over.
        Assert.True(Until(() => State(boss) == "B_IdleState" || State(boss) == "B_MoveState", 8));
        Assert.True(Fight(() => boss, () => boss.nextLargeAttack, 15, true));   // a second swing, landed while he recovers from a missed strike, goes above 50
        Assert.True(boss.pmIncreaseOn);
        Assert.True(Until(() => State(boss) == "B_FadeAwayState", 1.5f));
        Assert.True(Until(() => State(boss) == "B_FadeInState", 4));
        Assert.True(Until(() => State(boss) == "B_LargeAttackState", 1));
        Assert.False(boss.nextLargeAttack);
    }

    [Fact]
    public void Phase_two_chains_the_five_hits_below_half_health()
    {
        var boss = ToPhaseTwo();
        Assert.True(Fight(() => boss, () => boss.skillTwoUnLocked, 60, true));
        // Skill two unlocks below half of his 450.
        Assert.True(boss.stats.currentHealth < 225);
        Assert.True(Fight(() => boss, () => State(boss) == "B_SkillTwoState", 30, true));   // after the next large attack
        int before = Health;
        Assert.True(Until(() => boss.skillTwoIndex == 5, 3));
        Assert.Equal(5, boss.indexOfSkillTwoPosition);
        Assert.True(Health < before);
        Assert.True(Until(() => State(boss) == "B_FadeAwayState", 1));
        Assert.Equal(0, boss.skillTwoIndex);
    }

    [Fact]
    public void Phase_two_is_stunned_by_a_counter()
    {
        ToKuiLong();
        WalkTo(33);
        var boss = Enemy<KuiLong>();
        Assert.True(Until(() => Fires.Length == 1, 3));
        // The empty check comes first, so Fires[0] is never read once the last fire is gone.
        Assert.True(Fight(() => Fires[0], () => Fires.Length == 0 || Fires[0].stats.isDead, 40));
        UnlockParry();
        Assert.True(Fight(() => boss, () => State(boss) == "A_ReviveState"));
        var window = game.Find("World/KuiLong/EnemyLevel/CounterWindow");
        Assert.True(Until(() => window.activeSelf, 30));
        // The counter works only while facing the boss, so a player facing away turns first.
        if ((boss.transform.position.x - X) * P.facingRight < 0) game.Run("hold " + (boss.transform.position.x > X ? "d" : "a") + " 0.05");
        game.Run("tap n");
        Assert.True(Until(() => State(boss) == "B_StunState", 0.5f));
        Assert.True(Until(() => State(boss) == "B_FadeAwayState", 2));
    }

    [Fact]
    public void Leaving_KuiLong_alive_passes_no_training()
    {
        ToKuiLong();
        // The player arrives at the sign back, so f at once leaves the level.
        game.Run("tap f");
        game.Wait(1);
        Assert.StartsWith("Whispering Meadows", Screen);
        Assert.False(Story("hasPassedTraining"));
    }

    [Fact]
    public void KuiLongs_death_fades_him_out_and_the_training_counts_as_passed()
    {
        var boss = ToPhaseTwo();
        Assert.False(Story("hasPassedTraining"));
        Assert.True(Fight(() => boss, () => boss.stats.isDead, 120));
        // The bar goes as soon as he dies, before his death clip.
        Assert.DoesNotContain("Canvas/HUD/Boss1", Screen);
        Assert.True(Until(() => State(boss) == "B_DeadState", 3));
        Assert.True(Until(() => State(boss) == "B_FadeAwayState", 2));
        Assert.True(Until(() => boss == null, 2));
        Assert.DoesNotContain("enemy KuiLong", Screen);
        Assert.True(Souls >= 1000);
        // The sign back stands at -9.
        WalkTo(-9);
        game.Run("tap f");
        game.Wait(1);
        Assert.StartsWith("Whispering Meadows", Screen);
        Assert.True(Story("hasPassedTraining"));   // the villagers now speak their after-training lines
    }
    #endregion

    #region Castle Mystery
    [Fact]
    public void Tressis_walks_attacks_and_throws_his_sword_with_every_shade()
    {
        ToCastle();
        Assert.StartsWith("Castle Mystery", Screen);
        var tressis = Enemy<Tressis>();
        var theresa = Enemy<Theresa>();
        Assert.Same(theresa, tressis.theresa);
        Assert.Same(tressis, theresa.tressis);
        WalkTo(26);
        Assert.True(Fight(() => tressis, () => tressis.isInAggro, 5));   // struck from behind
        WalkTo(18);
        Assert.True(Until(() => State(tressis) == "C1_TressisMoveState", 4));
        Assert.True(Until(() => State(tressis) == "C1_TressisAttackState", 6));
        Assert.True(Until(() => Object.FindObjectsOfType<Shade>().Count(s => State(s) == "ShadeIdleState") >= 2, 15));
        Assert.True(Until(() => State(tressis) == "C1_TressisSkillOneState", 15));
        var shades = Object.FindObjectsOfType<Shade>().Where(s => !s.stats.isDead).ToList();
        Assert.True(shades.Count >= 2);
        Assert.All(shades, s => Assert.Equal("ShadeSkillOneState", State(s)));
        // One sword for each shade and one for Tressis himself.
        Assert.True(Until(() => Object.FindObjectsOfType<TressisSword_Controllers>().Length == shades.Count + 1, 1.5f));
    }

    [Fact]
    public void Tressis_flower_heals_Theresa_and_a_player_in_its_way_takes_it()
    {
        ToCastle();
        var theresa = Enemy<Theresa>();
        WalkTo(34);   // between the two: Tressis sees the player and sends his first flower at once
        int before = Health;
        Assert.True(Until(() => Object.FindObjectsOfType<TressisFlower_Controller>().Length == 1, 3));
        Assert.True(Until(() => P.stats.isFired, 3));
        Assert.True(Health < before);
        Assert.Equal(300, theresa.stats.currentHealth);

        Assert.True(Fight(() => theresa, () => theresa.stats.currentHealth < 240, 10));
        WalkTo(70);   // far beyond her, out of the next flower's way
        int hurt = theresa.stats.currentHealth;
        Assert.True(Until(() => theresa.stats.currentHealth > hurt, 14));
        // Each flower heals 60.
        Assert.Equal(hurt + 60, theresa.stats.currentHealth);
    }

    [Fact]
    public void Theresa_summons_shades_into_free_places_and_casts_her_growing_magic()
    {
        ToCastle();
        var theresa = Enemy<Theresa>();
        WalkTo(44);   // in her sight, out of her magic's reach
        Assert.True(Until(() => theresa.isInAggro, 2));   // she sees the player come
        // The first wait lets a cast already under way end, so the one watched below starts here.
        Assert.True(Until(() => State(theresa) != "C1_TheresaSkillTwoState", 2));
        Assert.True(Until(() => State(theresa) == "C1_TheresaSkillTwoState", 8));
        int times = theresa.currentImprovedTimes;
        // The magic already in the level is set aside, so only the new cast is measured.
        var old = Object.FindObjectsOfType<TheresaMagic_Controller>();
        Assert.True(Until(() => Object.FindObjectsOfType<TheresaMagic_Controller>().Except(old).Any(), 1));
        var magic = Object.FindObjectsOfType<TheresaMagic_Controller>().Except(old).Single();
        float size = magic.transform.localScale.x;
        game.Wait(0.5f);
        Assert.True(magic.transform.localScale.x > size);
        Assert.True(Until(() => theresa.currentImprovedTimes == times + 1, 1));   // each cast hits harder

        Assert.True(Until(() => State(theresa) == "C1_TheresaSkillOneState", 8));
        Assert.True(Until(() => Object.FindObjectsOfType<Shade>().Length == 1, 1));
        Assert.True(Until(() => Object.FindObjectsOfType<Shade>().Length == 3, 15));
        Assert.True(theresa.shadeGenerateTansformUsed.All(u => u));
        var places = theresa.shadeGenerateTrasform.Select(t => t.position.x).ToList();
        Assert.All(Object.FindObjectsOfType<Shade>(), s => Assert.Contains(places, p => Mathf.Abs(p - s.transform.position.x) < 0.5f));
        game.Wait(4);
        Assert.Equal(3, Object.FindObjectsOfType<Shade>().Length);   // no free place left

        var shade = Object.FindObjectsOfType<Shade>().OrderBy(s => Mathf.Abs(s.transform.position.x - X)).First();
        Assert.True(Fight(() => shade, () => shade == null || shade.stats.isDead, 20));
        // The dead shade frees its place for the next summon.
        Assert.Contains(false, theresa.shadeGenerateTansformUsed);
        Assert.True(Until(() => Object.FindObjectsOfType<Shade>().Count(s => !s.stats.isDead) == 3, 12));
        Assert.True(theresa.shadeGenerateTansformUsed.All(u => u));
    }

    [Fact]
    public void Hitting_either_puts_both_in_aggro()
    {
        ToCastle();
        var tressis = Enemy<Tressis>();
        var theresa = Enemy<Theresa>();
        WalkTo(27.5f);   // behind Tressis: both face away
        game.Wait(2);
        Assert.False(tressis.isInAggro || theresa.isInAggro);
        Assert.True(Fight(() => tressis, () => tressis.stats.currentHealth < 400, 5));
        Assert.True(tressis.isInAggro);
        Assert.True(theresa.isInAggro);
    }

    [Fact]
    public void The_first_defeat_of_either_revives_both_into_phase_two_killing_the_shades_and_raising_the_civilization()
    {
        ToCastle();
        var tressis = Enemy<Tressis>();
        var theresa = Enemy<Theresa>();
        WalkTo(40);
        Assert.True(Fight(() => theresa, () => theresa.isInAggro, 5));
        Assert.True(Until(() => Object.FindObjectsOfType<Shade>().Length >= 1, 8));
        Assert.True(Fight(() => theresa, () => State(theresa) == "C1_TheresaReviveState", 60));
        Assert.Equal("C1_TressisReviveState", State(tressis));
        Assert.True(Object.FindObjectsOfType<Shade>().All(s => s.stats.isDead));
        Assert.True(Until(() => theresa.enterSecondState && tressis.enterSecondState, 2));
        // Phase two health is 450 for Theresa and 600 for Tressis.
        Assert.Equal(450, theresa.stats.currentHealth);
        Assert.Equal(600, tressis.stats.currentHealth);
        Assert.True(Until(() => theresa.civilization != null, 1));
        Assert.True(Until(() => State(theresa) == "C2_TheresaSkillState" && State(tressis) == "C2_TressisSkillState", 1));
        Assert.True(Until(() => Object.FindObjectsOfType<Shade>().Length == 0, 4));
        int before = Health;
        Assert.True(Until(() => Health < before, 20));   // each cast grows until it reaches the player
        Assert.Contains("Canvas/HUD/Boss1/White: slider 600.00 of 600.00", Bar(1));
        Assert.Contains("Canvas/HUD/Boss2/White: slider 450.00 of 450.00", Bar(2));
    }

    [Fact]
    public void Both_dead_fade_the_civilization_and_the_lord_counts_as_defeated()
    {
        ToCastle();
        var tressis = Enemy<Tressis>();
        var theresa = Enemy<Theresa>();
        WalkTo(40);
        Assert.True(Fight(() => theresa, () => State(theresa) == "C1_TheresaReviveState", 60));
        Assert.True(Until(() => theresa.enterSecondState && theresa.civilization != null, 3));
        var civilization = theresa.civilization;
        game.Run("tap 1");   // the flask
        Assert.True(Fight(() => theresa, () => theresa.stats.isDead, 60));
        Assert.True(Until(() => theresa == null, 4));
        Assert.True(Fight(() => tressis, () => tressis.stats.isDead, 90));
        Assert.False(Story("hasDefeatedLord"));
        Assert.True(Until(() => tressis.spriteRenderer.color.a < 1, 3));   // he fades once, at his own pace
        game.Wait(0.2f);
        // 0.2 s into the fade he is still above 0.6, so the fade is not started over or hurried.
        Assert.True(tressis.spriteRenderer.color.a > 0.6f);
        Assert.True(Until(() => civilization == null, 12));
        Assert.True(Story("hasDefeatedLord"));   // the NPCs now speak of the lord's defeat
        Assert.True(Until(() => tressis == null, 4));
        string screen = Screen;
        // The trailing space matches only the enemy lines.
        Assert.DoesNotContain("enemy ", screen);
        Assert.DoesNotContain("Canvas/HUD/Boss", screen);
        WalkTo(-9);
        game.Run("tap f");
        game.Wait(1);
        Assert.StartsWith("Place of Cultivation", Screen);
        Assert.True(Story("hasDefeatedLord"));   // carried by the slot
    }
    #endregion

    [Fact]
    public void The_boss_health_bars_follow_each_boss()
    {
        ToCastle();
        Assert.Contains("Canvas/HUD/Boss1/Name: \"Tressis\"", Bar(1));
        Assert.Contains("Canvas/HUD/Boss1/White: slider 400.00 of 400.00", Bar(1));
        Assert.Contains("Canvas/HUD/Boss2/Name: \"Theresa\"", Bar(2));
        var theresa = Enemy<Theresa>();
        WalkTo(36);
        Assert.True(Fight(() => theresa, () => theresa.stats.currentHealth < 300, 5));
        game.Wait(1.1f);
        // Health is an integer, and the bar prints it with two decimals.
        Assert.Contains("Canvas/HUD/Boss2/White: slider " + theresa.stats.currentHealth + ".00 of 300.00", Bar(2));
        Assert.Contains("Canvas/HUD/Boss1/White: slider 400.00 of 400.00", Bar(1));

        ToKuiLong();
        Assert.Contains("Canvas/HUD/Boss1/Name: \"KuiLong\"", Bar(1));
        // No second bar is left over from the castle.
        Assert.Equal("", Bar(2));
        var boss = Enemy<KuiLong>();
        WalkTo(32);
        Assert.True(Fight(() => boss, () => boss.stats.currentHealth < 300, 5));
        game.Wait(1.1f);
        Assert.Contains("Canvas/HUD/Boss1/White: slider " + boss.stats.currentHealth + ".00 of 300.00", Bar(1));
    }
}
