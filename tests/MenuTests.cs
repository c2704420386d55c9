/*
 * Plays a new or saved game and drives its panels with key taps, clicks, hovers and sliders. Each
 * check reads the text Screen renders and the live Unity objects behind it: panel activity,
 * Time.time, the audio mixer, the options component and the player's transform. Every test starts
 * from the shared NewGame or Saved helpers, so each check runs inside Whispering Meadows with a
 * save folder of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    bool Active(string _path) => game.Find(_path).activeInHierarchy;

    [Fact]
    public void Each_menu_key_opens_and_closes_its_panel_pausing_and_continuing()
    {
        NewGame();
        // Each pair is a menu key and the Canvas child it toggles; the same tap opens the panel
        // and then closes it.
        foreach (var (key, panel) in new[] { ("c", "Character"), ("v", "Craft"), ("b", "SkillTree"), ("z", "EnemyCollection"), ("x", "Options") })
        {
            game.Run("tap " + key);
            Assert.True(Active("Canvas/" + panel));
            Assert.False(Active("Canvas/HUD"));
            // Time.time not advancing across half a second of waiting shows that the game is
            // paused while the panel is open.
            float time = Time.time;
            game.Wait(0.5f);
            Assert.Equal(time, Time.time);
            Assert.Contains("paused", Screen.Split('\n')[0]);

            game.Run("tap " + key);
            Assert.False(Active("Canvas/" + panel));
            Assert.True(Active("Canvas/HUD"));
            Assert.Contains("running", Screen.Split('\n')[0]);
        }
        // Pressing another panel's key while one is open swaps the panels instead of stacking
        // them.
        game.Run("tap c");
        game.Run("tap b");
        Assert.False(Active("Canvas/Character"));
        Assert.True(Active("Canvas/SkillTree"));
    }

    [Fact]
    public void Hovering_item_stat_and_skill_slots_shows_their_tooltips()
    {
        NewGame();
        game.Run("tap c");
        game.Run("hover Canvas/Character/Stash/Slot1");
        string screen = Screen;
        Assert.Contains("Canvas/ItemToolTip/Name: \"Flask\"", screen);
        Assert.Contains("Canvas/ItemToolTip/Type: \"Flask\"", screen);
        Assert.Contains("Heals 30% of max health.", screen);
        Assert.Contains("Canvas/ItemToolTip/Description: \"A flask of healing water.\"", screen);
        game.Run("leave Canvas/Character/Stash/Slot1");
        Assert.DoesNotContain("ItemToolTip", Screen);

        game.Run("hover Canvas/Character/Stats/Defense");
        Assert.Contains("Canvas/StatToolTip/Description: \"Taken from the physical damage of each hit.\"", Screen);
        game.Run("leave Canvas/Character/Stats/Defense");
        Assert.DoesNotContain("StatToolTip", Screen);

        game.Run("tap b");
        game.Run("hover Canvas/SkillTree/CloneDash");
        screen = Screen;
        Assert.Contains("Canvas/SkillToolTip/Name: \"Clone Dash\"", screen);
        Assert.Contains("Canvas/SkillToolTip/Cost: \"100\"", screen);
    }

    [Fact]
    public void Skill_tree_unlocks_with_souls_refuses_with_a_message_and_locking_refunds_the_successors()
    {
        // 400 souls exactly pays for Dash, CloneDash and MentalPower: Dash costs 50 (123 to 73 in
        // the HUD test), CloneDash 100 (its tooltip cost), so MentalPower costs 150, leaving the
        // 100 asserted below.
        Saved(400, _x: 5, _y: 0);
        game.Run("tap b");
        // MentalPower needs CloneDash first, so this click only shows the message and spends
        // nothing.
        game.Run("click Canvas/SkillTree/MentalPower");
        Assert.Contains("Canvas/SkillUnlockMessage: \"Unlock the previous skill first\"", Screen);
        Assert.Contains("Canvas/SkillTree/MentalPower: skill locked", Screen);

        game.Run("click Canvas/SkillTree/Dash");
        game.Run("click Canvas/SkillTree/CloneDash");
        game.Run("click Canvas/SkillTree/MentalPower");
        string screen = Screen;
        Assert.Contains("souls 100", screen);
        Assert.Contains("Canvas/SkillTree/CloneDash: skill unlocked", screen);
        Assert.Equal(DashType.Clone, SkillManager.instance.dash.dashType);

        // SwordTimeDash and CloneDash exclude each other, which is why PlayerTests locks one
        // before unlocking the other.
        game.Run("click Canvas/SkillTree/SwordTimeDash");
        Assert.Contains("Canvas/SkillUnlockMessage: \"A conflicting skill is already unlocked\"", Screen);
        // Blackhole costs more than the 100 souls left, so the balance stays the same.
        game.Run("click Canvas/SkillTree/Blackhole");
        screen = Screen;
        Assert.Contains("Canvas/SkillUnlockMessage: \"Not enough souls\"", screen);
        Assert.Contains("Canvas/SkillTree/Blackhole: skill locked", screen);
        Assert.Contains("souls 100", screen);
        game.Wait(2);
        Assert.DoesNotContain("SkillUnlockMessage", Screen);

        // A right click locks Dash again; its successors lock with it, all 300 souls come back and
        // the dash type falls back to None.
        game.Run("click Canvas/SkillTree/Dash right");
        screen = Screen;
        Assert.Contains("souls 400", screen);
        foreach (var slot in new[] { "Dash", "CloneDash", "MentalPower" })
            Assert.Contains("Canvas/SkillTree/" + slot + ": skill locked", screen);
        Assert.Equal(DashType.None, SkillManager.instance.dash.dashType);
    }

    [Fact]
    public void Volume_sliders_set_the_mixer_and_the_toggles_switch_mouse_aim_and_the_health_bar()
    {
        NewGame();
        game.Run("tap x");
        // The asserted levels match 20 × log10 of the slider value: 0.1 gives -20 and 0.01 gives
        // -40, to two decimals.
        game.Run("slider Canvas/Options/SFXVolume 0.1");
        game.Run("slider Canvas/Options/BGMVolume 0.01");
        B.Mixer().GetFloat("sfx", out float sfx);
        B.Mixer().GetFloat("bgm", out float bgm);
        Assert.Equal(-20, sfx, 2);
        Assert.Equal(-40, bgm, 2);

        var options = UI.instance.GetOptionsUI();
        game.Run("click Canvas/Options/Mouse");
        Assert.Contains("Canvas/Options/Mouse: toggle on", Screen);
        Assert.True(options.mouseUse);
        game.Run("click Canvas/Options/HealthBar");
        Assert.Contains("Canvas/Options/HealthBar: toggle off", Screen);
        Assert.False(options.healthBarUse);
        // With the health bar switched off, the player's bar element has its alpha set to 0.
        Assert.Equal(0, game.Find("Player/HealthBar/Element1").GetComponent<Image>().color.a);
    }

    [Fact]
    public void Rebinding_takes_a_free_key_and_refuses_a_used_one_keeping_both_move_directions()
    {
        NewGame();
        game.Run("tap x");
        // Clicking a key button makes it wait for input; the next tapped key becomes the new
        // binding.
        game.Run("click Canvas/Options/Keys/Jump");
        Assert.Contains("Canvas/Options/Keys/Jump: button \"Waiting...\"", Screen);
        game.Run("tap h");
        Assert.Contains("Canvas/Options/Keys/Jump: button \"[ H ]\"", Screen);
        game.Run("click Canvas/Options/Keys/Dash");
        game.Run("tap o");
        // D is already the move-right key, so binding it to MoveLeft is refused and MoveLeft keeps
        // A.
        game.Run("click Canvas/Options/Keys/MoveLeft");
        game.Run("tap d");
        Assert.Contains("Canvas/Options/Keys/MoveLeft: button \"[ A ]\"", Screen);
        // Tapping x again closes the options panel, and the HUD then shows Dash's new key.
        game.Run("tap x");
        Assert.Contains("Canvas/HUD/Skills/Dash/Key: \"[ O ]\"", Screen);

        var player = PlayerManager.instance.player.transform;
        float y = player.position.y;
        // K was the jump key before the rebind; it no longer lifts the player, while H does.
        game.Run("tap k");
        game.Wait(0.2f);
        Assert.Equal(y, player.position.y, 1);
        game.Run("tap h");
        game.Wait(0.2f);
        Assert.True(player.position.y > y + 1);
        game.Wait(2);

        float x = player.position.x;
        game.Run("hold a 0.5");
        Assert.True(player.position.x < x - 1);
        x = player.position.x;
        game.Run("hold d 0.5");
        Assert.True(player.position.x > x + 1);
    }

    [Fact]
    public void The_message_tooltip_shows_on_hover_and_save_goes_back_to_the_menu()
    {
        NewGame();
        game.Run("tap x");
        game.Run("hover Canvas/Options/Message");
        Assert.Contains("Canvas/Options/Message/ToolTip/Text: \"Click an action", Screen);
        game.Run("leave Canvas/Options/Message");
        Assert.DoesNotContain("Canvas/Options/Message/ToolTip", Screen);

        game.Run("click Canvas/Options/Keys/Attack");
        game.Run("tap i");
        // Saving from the options panel leaves the level for the main menu; the one-second wait
        // gives the menu time to appear.
        game.Run("click Canvas/Options/Save");
        game.Wait(1);
        Assert.StartsWith("Main Menu", Screen);
        // The file is read back with the same handler the Save helper writes with; the rebound
        // attack key is stored as an input-system path.
        var data = new FileDataHandler(dir, "save1.json", false).Load();
        Assert.Equal("Whispering Meadows", data.sceneName);
        Assert.Equal("<Keyboard>/i", data.keyBindings.attackKey);
    }

    [Fact]
    public void HUD_shows_health_souls_keys_and_the_skill_icons_with_their_cooldowns()
    {
        Saved(123, _x: 5, _y: 0);
        string screen = Screen;
        Assert.Contains("Canvas/HUD/Health/White: slider 500.00 of 500.00", screen);
        Assert.Contains("Canvas/HUD/Health/Red: slider 500.00 of 500.00", screen);
        Assert.Contains("Canvas/HUD/Souls: \"123\"", screen);
        Assert.Contains("Canvas/HUD/Skills/Dash/Key: \"[ L ]\"", screen);
        Assert.Contains("Canvas/HUD/MenuKeys/SkillTree: \"[ B ]\"", screen);
        Assert.DoesNotContain("Canvas/HUD/Skills/Dash/Count", screen);

        Tree("Dash");
        game.Run("tap c");
        // Clicking the flask in the stash equips it, which gives the Flask icon a count.
        game.Run("click Canvas/Character/Stash/Slot1");
        game.Run("tap c");
        game.Wait(2);
        screen = Screen;
        Assert.Contains("Canvas/HUD/Souls: \"73\"", screen);
        Assert.Contains("Canvas/HUD/Skills/Dash/Count: \"1\"", screen);
        Assert.Contains("Canvas/HUD/Skills/Flask/Count: \"1\"", screen);
        var dash = game.Find("Canvas/HUD/Skills/Dash");
        Assert.Equal(B.Sprite("Dash"), dash.GetComponent<Image>().sprite);

        // L is the default dash key; the dash uses up the count and starts the cooldown fill.
        game.Run("tap l");
        game.Wait(0.3f);
        screen = Screen;
        Assert.DoesNotContain("Canvas/HUD/Skills/Dash/Count", screen);
        float fill = game.Find("Canvas/HUD/Skills/Dash/Cooldown").GetComponent<Image>().fillAmount;
        // 0.3 seconds into the cooldown the fill is part of the way, and one second later the
        // count is back, so the cooldown ends within 1.3 seconds.
        Assert.InRange(fill, 0.1f, 0.9f);
        game.Wait(1);
        Assert.Contains("Canvas/HUD/Skills/Dash/Count: \"1\"", Screen);
    }

    [Fact]
    public void The_crystal_count_on_the_HUD_stops_at_its_storage()
    {
        Saved(1000, _x: 5, _y: 0);
        // With 1000 souls both unlocks succeed; after a full second the count still reads 1, the
        // most the storage holds.
        Tree("CrystalOre", "Frozen");
        game.Wait(1);
        Assert.Contains("Canvas/HUD/Skills/Crystal/Count: \"1\"", Screen);
    }

    [Fact]
    public void Aiming_follows_the_sword_throw_key_when_it_is_rebound()
    {
        Saved(1000, _x: 5, _y: 0);
        Tree("WoodSword", "InfSword");
        // Opens the options panel with x, moves the SwordThrow binding to O, then closes the
        // panel.
        Run("tap x", "click Canvas/Options/Keys/SwordThrow", "tap o", "tap x");
        Assert.Contains("Canvas/HUD/Skills/Sword/Key: \"[ O ]\"", Screen);
        Run("press o", "wait 0.3");
        Assert.Equal("PlayerAimSwordState", P.stateMachine.currentState.GetType().Name);
        Run("release o", "wait 0.3");
        Assert.Single(Object.FindObjectsOfType<SwordThrow_Skill_Controller>());
    }
}
