/*
 * Drives the main menu through Game commands against the test's own save folder. Save files are
 * written with the shared Save helper before each Game is built, so the archive slots pick them up
 * at start. Each test then checks the rendered screen text and the files on disk.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests : Play
{
    const string Start = "click Canvas/MainMenu/StartGame/Button";

    /// <summary>
    /// Writes a save file for a menu slot at x 5 with 50 health; the file name picks the slot, so
    /// save2.json shows up in Slot2.
    /// </summary>
    void SaveIn(string _file, string _scene, int _souls = 0) => Save(_scene, new Vector2(5, 0), _souls, 50, _file);

    [Fact]
    public void Slots_show_empty_or_their_time_and_scene()
    {
        SaveIn("save2.json", "Place of Cultivation");
        // The Game is created only after the file exists, so the slot list reads it when the game
        // starts.
        game = new Game(dir);
        game.Run(Start);
        string screen = Screen;
        Assert.Contains("Canvas/MainMenu/Archives/Slot1/NotHasData/Text: \"Empty\"", screen);
        Assert.Contains("Canvas/MainMenu/Archives/Slot2/HasData/Time: \"2025/1/1 12:00:00\"", screen);
        Assert.Contains("Canvas/MainMenu/Archives/Slot2/HasData/Scene: \"Place of Cultivation\"", screen);
        Assert.DoesNotContain("Slot2/NotHasData", screen);
        Assert.Contains("Canvas/MainMenu/Archives/Slot3/NotHasData/Text: \"Empty\"", screen);
    }

    [Fact]
    public void New_game_in_an_empty_slot_opens_Whispering_Meadows()
    {
        NewGame();
        Assert.True(File.Exists(Path.Combine(dir, "save1.json")));
    }

    [Fact]
    public void Continue_opens_the_saved_scene_with_its_state()
    {
        SaveIn("save1.json", "Place of Cultivation", _souls: 123);
        game = new Game(dir);
        Continue();
        string screen = Screen;
        Assert.StartsWith("Place of Cultivation", screen);
        Assert.Contains("souls 123", screen);
    }

    [Fact]
    public void Delete_empties_a_slot()
    {
        SaveIn("save2.json", "Whispering Meadows");
        game = new Game(dir);
        game.Run(Start);
        game.Run("click Canvas/MainMenu/Archives/Slot2/Delete");
        Assert.Contains("Canvas/MainMenu/CheckDeleteWindow/Confirm: button \"Confirm\"", Screen);
        game.Run("click Canvas/MainMenu/CheckDeleteWindow/Confirm");
        string screen = Screen;
        Assert.Contains("Canvas/MainMenu/Archives/Slot2/NotHasData/Text: \"Empty\"", screen);
        Assert.DoesNotContain("CheckDeleteWindow", screen);
        Assert.False(File.Exists(Path.Combine(dir, "save2.json")));
    }

    [Fact]
    public void Exit_quits()
    {
        game = new Game(dir);
        game.Run("click Canvas/MainMenu/ExitGame/Button");
        // Quitting is delayed: Over is still false right after the click and becomes true within
        // three seconds.
        Assert.False(game.Over);
        game.Wait(3);
        Assert.True(game.Over);
    }

    [Fact]
    public void Background_strips_scroll()
    {
        game = new Game(dir);
        var strip = game.Find("Canvas/Background/Strip1").transform;
        // The first 0.1 seconds let the strip start moving before its position is sampled.
        game.Wait(0.1f);
        float x = strip.position.x;
        game.Wait(1);
        // That is forty units to the left in one second, checked to one decimal place.
        Assert.Equal(x - 40, strip.position.x, 1);
    }
}
