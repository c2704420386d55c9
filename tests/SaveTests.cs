/*
 * Checks saving and continuing: a saved slot file read back field by field, plain and encrypted,
 * and game state coming back after a sign or the options menu has saved. The theory fills every
 * GameData field with a value that differs from a fresh instance, saves it, reads it back through
 * Same and deletes it. The two facts play the scene through the Play base class, let the game
 * write slot one, then read the file through Slot1 or start a new Game on the same directory and
 * continue. Slot1 builds a new unencrypted handler on each access, so each read goes to disk
 * again.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Saving and continuing: the save file's rules, the sign that saves on its way out, and a game saved from the options.
public class SaveTests : Play
{
    /// <summary>
    /// A fresh unencrypted handler over the directory the game saves into, read anew each time the
    /// property is used.
    /// </summary>
    GameData Slot1 => new FileDataHandler(dir, "save1.json", false).Load();

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void The_file_keeps_every_field_is_missing_before_the_first_save_and_gone_after_delete(bool _encrypt)
    {
        // The theory runs once plain and once encrypted; before any save, the handler reports no
        // data and Load gives null rather than an empty object.
        var handler = new FileDataHandler(dir, "slot.json", _encrypt);
        Assert.False(handler.IsGameDataExit());
        Assert.Null(handler.Load());

        // Every value differs from GameData's defaults, dictionaries and the equipment list
        // included, so any field the handler drops or resets shows up as a mismatch in Same.
        var data = new GameData { saveFileName = "slot.json", isNewGame = true, sceneName = "Place of Cultivation", lastPlayedTime = "2025/3/4 5:06:07",
            isComeFromSign = true, exitPosition = new Vector2(12.5f, -0.75f), soulAmount = 321, currentPlayerHealth = 77,
            lostSoulAmount = 40, lostSoulSceneName = "Whispering Meadows", lostSoulPosition = new Vector2(-3.25f, 1.5f), lostSoulFacingRight = -1,
            candles = { ["c1"] = true, ["c2"] = false }, chests = { ["chest"] = true }, npcs = { ["lily"] = true }, enemies = { ["gril"] = true },
            skillTree = { ["Dash"] = true, ["Blackhole"] = false }, inventory = { ["ore"] = 2, ["flask"] = 1 }, equipmentId = { "flask", "armor" },
            flaskTimer = 1.25f, dashSkillTimer = 0.5f, swordSkillTimer = 2.75f, crystalSkillTimer = 3.125f, blackholeSkillTimer = 10.5f,
            currentCrystalAmount = 2, hasPassedTraining = true, hasDefeatedLord = true, mouseUse = true, healBarUse = false, sfxVolume = 0.1f, bgmVolume = 0.333f };
        // KeyBindings is a nested object, so two bindings are changed by hand; the check below
        // skips that field and Same compares it field by field.
        data.keyBindings.jumpKey = "<Keyboard>/h";
        data.keyBindings.optionsUIKey = "<Keyboard>/p";
        var fresh = new GameData();
        // Guards the test itself: a GameData field left at its default here fails this check,
        // since a default read back proves nothing about the save.
        Assert.All(typeof(GameData).GetFields().Where(f => f.FieldType != typeof(KeyBindings)),
            f => Assert.NotEqual(f.GetValue(fresh), f.GetValue(data)));   // every field holds a value of its own

        handler.Save(data);
        Assert.True(handler.IsGameDataExit());
        string text = File.ReadAllText(Path.Combine(dir, "slot.json"));
        // A plain file must start with a brace and name saveFileName; an encrypted file must fail
        // at least one of those checks, so the flag is shown to change the bytes on disk.
        Assert.Equal(!_encrypt, text.TrimStart().StartsWith("{") && text.Contains("\"saveFileName\""));
        Same(data, handler.Load());

        // After Delete the handler is back where it began: no data reported and null from Load.
        handler.Delete();
        Assert.False(handler.IsGameDataExit());
        Assert.Null(handler.Load());
    }

    // every field read back equals the one written, the key bindings field by field
    static void Same(object _written, object _read)
    {
        Assert.NotNull(_read);
        // Recurses one level: a KeyBindings field is compared through its own public fields, and
        // every other field through Assert.Equal, which compares dictionaries and lists by
        // content.
        foreach (var f in _written.GetType().GetFields())
            if (f.FieldType == typeof(KeyBindings)) Same(f.GetValue(_written), f.GetValue(_read));
            else Assert.Equal(f.GetValue(_written), f.GetValue(_read));
    }

    [Fact]
    public void A_sign_saves_and_changes_the_scene_placing_the_player_at_the_sign_back()
    {
        Saved(0, _x: 107);
        Run("tap f", "hold d 0.5");   // f pressed away from the sign is not kept for it
        // The prompt shows at the sign, yet the scene is still the meadows, so the earlier press
        // did not trigger the change.
        Assert.Contains("to Place of Cultivation  head out shown", Screen);
        Assert.StartsWith("Whispering Meadows", Screen);
        Run("tap f");
        // The wait lets the scene load and the player be placed before the screen is read.
        game.Wait(1);
        Assert.StartsWith("Place of Cultivation", Screen);
        // The sign leading back is found in the new scene, and its x must match within one decimal
        // place.
        var back = Object.FindObjectsOfType<Sign>().Single(s => s.targetSceneName == "Whispering Meadows");
        Assert.Equal(back.transform.position.x, X, 1);

        // The sign's save is read straight from disk: the stored scene is the destination, the
        // come-from-sign flag is cleared, and the last played time no longer holds the fixed
        // string checked here.
        var data = Slot1;
        Assert.Equal("Place of Cultivation", data.sceneName);
        Assert.False(data.isComeFromSign);
        Assert.NotEqual("2025/1/1 12:00:00", data.lastPlayedTime);

        game = new Game(dir);                                                              // the game started again, the slot continued
        Continue();
        Assert.StartsWith("Place of Cultivation", Screen);
        // Matching the x again after a fresh Game shows the placement comes from the saved slot
        // and not from memory.
        Assert.Equal(back.transform.position.x, X, 1);
    }

    [Fact]
    public void Saving_from_the_options_and_continuing_keeps_what_was_saved()
    {
        Saved(1000, 200);
        Tree("Dash");                                                                     // 50 souls spent
        Run("tap c", "click Canvas/Character/Stash/Slot1", "tap c", "tap 1");             // the flask equipped and drunk
        Run("hold a 1.5");                                                                // over the materials to the candle
        // Each option is moved off its default before saving: both volumes, the mouse and health
        // bar toggles, and the jump key rebound to h.
        Run("tap x", "slider Canvas/Options/SFXVolume 0.1", "slider Canvas/Options/BGMVolume 0.01",
            "click Canvas/Options/Mouse", "click Canvas/Options/HealthBar", "click Canvas/Options/Keys/Jump", "tap h");
        // Position, screen text and stash are captured before the save so that the continued game
        // can be compared against them.
        Vector3 at = P.transform.position;
        string before = Screen;
        Assert.Contains("health 350/500  souls 950", before);
        Assert.Contains("object Candle1 (-10.00, -0.80)  lit", before);
        Assert.Equal(new[] { "Iron Ore", "Crystal Shard" }, Inventory.instance.materialStash.Select(i => i.data.itemName));
        Run("click Canvas/Options/Save");
        game.Wait(1);
        Assert.StartsWith("Main Menu", Screen);
        Run("click Canvas/MainMenu/StartGame/Button");
        // The archive list already shows slot one's stored scene before the slot is chosen.
        Assert.Contains("Canvas/MainMenu/Archives/Slot1/HasData/Scene: \"Whispering Meadows\"", Screen);
        Run("click Canvas/MainMenu/Archives/Slot1");
        // Three seconds let the saved scene load before anything is read.
        game.Wait(3);
        string screen = Screen;
        Assert.StartsWith("Whispering Meadows", screen);
        Assert.Equal(at.x, X, 1);
        Assert.Contains("health 350/500  souls 950", screen);
        Assert.Contains("object Candle1 (-10.00, -0.80)  lit", screen);
        // The health bar toggle clicked before the save comes back hidden, so display options are
        // stored with the slot.
        Assert.Contains("health bar hidden", screen);
        Assert.Equal(new[] { "Iron Ore", "Crystal Shard" }, Inventory.instance.materialStash.Select(i => i.data.itemName));
        Assert.Equal(new[] { 2, 1 }, Inventory.instance.materialStash.Select(i => i.stackSize));
        Assert.True(P.isEquippedFlask);
        // A running flask cooldown shows that timers are stored with the slot rather than reset on
        // load.
        Assert.True(P.flaskCooldownTimer > 0, "the flask is still cooling down");

        Run("tap x");
        screen = Screen;
        Assert.Contains("Canvas/Options/SFXVolume: slider 0.10", screen);
        Assert.Contains("Canvas/Options/BGMVolume: slider 0.01", screen);
        // The mixer's sfx level is read back as well as the slider, so the loaded volume reaches
        // the audio and not just the UI.
        B.Mixer().GetFloat("sfx", out float sfx);
        Assert.Equal(-20, sfx, 2);
        Assert.Contains("Canvas/Options/Mouse: toggle on", screen);
        Assert.Contains("Canvas/Options/HealthBar: toggle off", screen);
        Assert.Contains("Canvas/Options/Keys/Jump: button \"[ H ]\"", screen);
        // Clicking the restored toggle must show the bar again, so the loaded value still drives
        // the live setting.
        Run("click Canvas/Options/HealthBar");
        Assert.Contains("health bar shown", Screen);
        // x closes the options and b opens the skill tree, where Dash, bought before the save,
        // must still be unlocked.
        Run("tap x", "tap b");
        Assert.Contains("Canvas/SkillTree/Dash: skill unlocked", Screen);
        Run("tap b");
        float y = P.transform.position.y;
        // h was bound to jump before the save; rising more than one unit within 0.2 seconds shows
        // the binding came back.
        Run("tap h", "wait 0.2");
        Assert.True(P.transform.position.y > y + 1, "jumps with the key bound before the save");
    }
}
