using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "menus-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    // from the main menu into slot 1: a new game, or the save written there with these souls
    Game Play(int _souls = -1)
    {
        if (_souls >= 0)
            new FileDataHandler(dir, "save1.json", false).Save(new GameData { saveFileName = "save1.json", sceneName = "Whispering Meadows",
                lastPlayedTime = "2025/1/1 12:00:00", soulAmount = _souls, currentPlayerHealth = 500, exitPosition = new Vector2(5, 0) });
        var game = new Game(dir);
        game.Run("click Canvas/MainMenu/StartGame/Button");
        game.Run("click Canvas/MainMenu/Archives/Slot1");
        game.Wait(3);
        Assert.StartsWith("Whispering Meadows", game.Show());
        return game;
    }

    static bool Active(Game _game, string _path) => _game.Find(_path).activeInHierarchy;

    [Fact]
    public void Each_menu_key_opens_and_closes_its_panel_pausing_and_continuing()
    {
        var game = Play();
        foreach (var (key, panel) in new[] { ("c", "Character"), ("v", "Craft"), ("b", "SkillTree"), ("z", "EnemyCollection"), ("x", "Options") })
        {
            game.Run("tap " + key);
            Assert.True(Active(game, "Canvas/" + panel));
            Assert.False(Active(game, "Canvas/HUD"));
            float time = Time.time;
            game.Wait(0.5f);
            Assert.Equal(time, Time.time);
            Assert.Contains("paused", game.Show().Split('\n')[0]);

            game.Run("tap " + key);
            Assert.False(Active(game, "Canvas/" + panel));
            Assert.True(Active(game, "Canvas/HUD"));
            Assert.Contains("running", game.Show().Split('\n')[0]);
        }
        game.Run("tap c");
        game.Run("tap b");
        Assert.False(Active(game, "Canvas/Character"));
        Assert.True(Active(game, "Canvas/SkillTree"));
    }

    [Fact]
    public void Hovering_item_stat_and_skill_slots_shows_their_tooltips()
    {
        var game = Play();
        game.Run("tap c");
        game.Run("hover Canvas/Character/Stash/Slot1");
        string screen = game.Show();
        Assert.Contains("Canvas/ItemToolTip/Name: \"Flask\"", screen);
        Assert.Contains("Canvas/ItemToolTip/Type: \"Flask\"", screen);
        Assert.Contains("Heals 30% of max health.", screen);
        Assert.Contains("Canvas/ItemToolTip/Description: \"A flask of healing water.\"", screen);
        game.Run("leave Canvas/Character/Stash/Slot1");
        Assert.DoesNotContain("ItemToolTip", game.Show());

        game.Run("hover Canvas/Character/Stats/Defense");
        Assert.Contains("Canvas/StatToolTip/Description: \"Taken from the physical damage of each hit.\"", game.Show());
        game.Run("leave Canvas/Character/Stats/Defense");
        Assert.DoesNotContain("StatToolTip", game.Show());

        game.Run("tap b");
        game.Run("hover Canvas/SkillTree/CloneDash");
        screen = game.Show();
        Assert.Contains("Canvas/SkillToolTip/Name: \"Clone Dash\"", screen);
        Assert.Contains("Canvas/SkillToolTip/Cost: \"100\"", screen);
    }

    [Fact]
    public void Skill_tree_unlocks_with_souls_refuses_with_a_message_and_locking_refunds_the_successors()
    {
        var game = Play(400);
        game.Run("tap b");
        game.Run("click Canvas/SkillTree/MentalPower");
        Assert.Contains("Canvas/SkillUnlockMessage: \"Unlock the previous skill first\"", game.Show());
        Assert.Contains("Canvas/SkillTree/MentalPower: skill locked", game.Show());

        game.Run("click Canvas/SkillTree/Dash");
        game.Run("click Canvas/SkillTree/CloneDash");
        game.Run("click Canvas/SkillTree/MentalPower");
        string screen = game.Show();
        Assert.Contains("souls 100", screen);
        Assert.Contains("Canvas/SkillTree/CloneDash: skill unlocked", screen);
        Assert.Equal(DashType.Clone, SkillManager.instance.dash.dashType);

        game.Run("click Canvas/SkillTree/SwordTimeDash");
        Assert.Contains("Canvas/SkillUnlockMessage: \"A conflicting skill is already unlocked\"", game.Show());
        game.Run("click Canvas/SkillTree/Blackhole");
        screen = game.Show();
        Assert.Contains("Canvas/SkillUnlockMessage: \"Not enough souls\"", screen);
        Assert.Contains("Canvas/SkillTree/Blackhole: skill locked", screen);
        Assert.Contains("souls 100", screen);
        game.Wait(2);
        Assert.DoesNotContain("SkillUnlockMessage", game.Show());

        game.Run("click Canvas/SkillTree/Dash right");
        screen = game.Show();
        Assert.Contains("souls 400", screen);
        foreach (var slot in new[] { "Dash", "CloneDash", "MentalPower" })
            Assert.Contains("Canvas/SkillTree/" + slot + ": skill locked", screen);
        Assert.Equal(DashType.None, SkillManager.instance.dash.dashType);
    }

    [Fact]
    public void Volume_sliders_set_the_mixer_and_the_toggles_switch_mouse_aim_and_the_health_bar()
    {
        var game = Play();
        game.Run("tap x");
        game.Run("slider Canvas/Options/SFXVolume 0.1");
        game.Run("slider Canvas/Options/BGMVolume 0.01");
        B.Mixer().GetFloat("sfx", out float sfx);
        B.Mixer().GetFloat("bgm", out float bgm);
        Assert.Equal(-20, sfx, 2);
        Assert.Equal(-40, bgm, 2);

        var options = UI.instance.GetOptionsUI();
        game.Run("click Canvas/Options/Mouse");
        Assert.Contains("Canvas/Options/Mouse: toggle on", game.Show());
        Assert.True(options.mouseUse);
        game.Run("click Canvas/Options/HealthBar");
        Assert.Contains("Canvas/Options/HealthBar: toggle off", game.Show());
        Assert.False(options.healthBarUse);
        Assert.Equal(0, game.Find("Player/HealthBar/Element1").GetComponent<Image>().color.a);
    }

    [Fact]
    public void Rebinding_takes_a_free_key_and_refuses_a_used_one_keeping_both_move_directions()
    {
        var game = Play();
        game.Run("tap x");
        game.Run("click Canvas/Options/Keys/Jump");
        Assert.Contains("Canvas/Options/Keys/Jump: button \"Waiting...\"", game.Show());
        game.Run("tap h");
        Assert.Contains("Canvas/Options/Keys/Jump: button \"[ H ]\"", game.Show());
        game.Run("click Canvas/Options/Keys/Dash");
        game.Run("tap o");
        game.Run("click Canvas/Options/Keys/MoveLeft");
        game.Run("tap d");
        Assert.Contains("Canvas/Options/Keys/MoveLeft: button \"[ A ]\"", game.Show());
        game.Run("tap x");
        Assert.Contains("Canvas/HUD/Skills/Dash/Key: \"[ O ]\"", game.Show());

        var player = PlayerManager.instance.player.transform;
        float y = player.position.y;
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
        var game = Play();
        game.Run("tap x");
        game.Run("hover Canvas/Options/Message");
        Assert.Contains("Canvas/Options/Message/ToolTip/Text: \"Click an action", game.Show());
        game.Run("leave Canvas/Options/Message");
        Assert.DoesNotContain("Canvas/Options/Message/ToolTip", game.Show());

        game.Run("click Canvas/Options/Keys/Attack");
        game.Run("tap i");
        game.Run("click Canvas/Options/Save");
        game.Wait(1);
        Assert.StartsWith("Main Menu", game.Show());
        var data = new FileDataHandler(dir, "save1.json", false).Load();
        Assert.Equal("Whispering Meadows", data.sceneName);
        Assert.Equal("<Keyboard>/i", data.keyBindings.attackKey);
    }

    [Fact]
    public void HUD_shows_health_souls_keys_and_the_skill_icons_with_their_cooldowns()
    {
        var game = Play(123);
        string screen = game.Show();
        Assert.Contains("Canvas/HUD/Health/White: slider 500.00 of 500.00", screen);
        Assert.Contains("Canvas/HUD/Health/Red: slider 500.00 of 500.00", screen);
        Assert.Contains("Canvas/HUD/Souls: \"123\"", screen);
        Assert.Contains("Canvas/HUD/Skills/Dash/Key: \"[ L ]\"", screen);
        Assert.Contains("Canvas/HUD/MenuKeys/SkillTree: \"[ B ]\"", screen);
        Assert.DoesNotContain("Canvas/HUD/Skills/Dash/Count", screen);

        game.Run("tap b");
        game.Run("click Canvas/SkillTree/Dash");
        game.Run("tap b");
        game.Run("tap c");
        game.Run("click Canvas/Character/Stash/Slot1");
        game.Run("tap c");
        game.Wait(2);
        screen = game.Show();
        Assert.Contains("Canvas/HUD/Souls: \"73\"", screen);
        Assert.Contains("Canvas/HUD/Skills/Dash/Count: \"1\"", screen);
        Assert.Contains("Canvas/HUD/Skills/Flask/Count: \"1\"", screen);
        var dash = game.Find("Canvas/HUD/Skills/Dash");
        Assert.Equal(B.Sprite("Dash"), dash.GetComponent<Image>().sprite);

        game.Run("tap l");
        game.Wait(0.3f);
        screen = game.Show();
        Assert.DoesNotContain("Canvas/HUD/Skills/Dash/Count", screen);
        float fill = game.Find("Canvas/HUD/Skills/Dash/Cooldown").GetComponent<Image>().fillAmount;
        Assert.InRange(fill, 0.1f, 0.9f);
        game.Wait(1);
        Assert.Contains("Canvas/HUD/Skills/Dash/Count: \"1\"", game.Show());
    }
}
