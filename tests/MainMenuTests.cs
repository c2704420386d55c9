using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "main-menu-" + Guid.NewGuid().ToString("N"));
    const string Start = "click Canvas/MainMenu/StartGame/Button";

    public void Dispose()
    {
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    void Saved(string _file, string _scene, string _time = "2025/1/1 12:00:00", int _souls = 0)
    {
        var data = new GameData { saveFileName = _file, sceneName = _scene, lastPlayedTime = _time, soulAmount = _souls,
            currentPlayerHealth = 50, exitPosition = new Vector2(5, 0) };
        new FileDataHandler(dir, _file, false).Save(data);
    }

    [Fact]
    public void Slots_show_empty_or_their_time_and_scene()
    {
        Saved("save2.json", "Place of Cultivation");
        var game = new Game(dir);
        game.Run(Start);
        string screen = game.Show();
        Assert.Contains("Canvas/MainMenu/Archives/Slot1/NotHasData/Text: \"Empty\"", screen);
        Assert.Contains("Canvas/MainMenu/Archives/Slot2/HasData/Time: \"2025/1/1 12:00:00\"", screen);
        Assert.Contains("Canvas/MainMenu/Archives/Slot2/HasData/Scene: \"Place of Cultivation\"", screen);
        Assert.DoesNotContain("Slot2/NotHasData", screen);
        Assert.Contains("Canvas/MainMenu/Archives/Slot3/NotHasData/Text: \"Empty\"", screen);
    }

    [Fact]
    public void New_game_in_an_empty_slot_opens_Whispering_Meadows()
    {
        var game = new Game(dir);
        game.Run(Start);
        game.Run("click Canvas/MainMenu/Archives/Slot1");
        game.Wait(3);
        Assert.StartsWith("Whispering Meadows", game.Show());
        Assert.True(File.Exists(Path.Combine(dir, "save1.json")));
    }

    [Fact]
    public void Continue_opens_the_saved_scene_with_its_state()
    {
        Saved("save1.json", "Place of Cultivation", _souls: 123);
        var game = new Game(dir);
        game.Run(Start);
        game.Run("click Canvas/MainMenu/Archives/Slot1");
        game.Wait(3);
        string screen = game.Show();
        Assert.StartsWith("Place of Cultivation", screen);
        Assert.Contains("souls 123", screen);
    }

    [Fact]
    public void Delete_empties_a_slot()
    {
        Saved("save2.json", "Whispering Meadows");
        var game = new Game(dir);
        game.Run(Start);
        game.Run("click Canvas/MainMenu/Archives/Slot2/Delete");
        Assert.Contains("Canvas/MainMenu/CheckDeleteWindow/Confirm: button \"Confirm\"", game.Show());
        game.Run("click Canvas/MainMenu/CheckDeleteWindow/Confirm");
        string screen = game.Show();
        Assert.Contains("Canvas/MainMenu/Archives/Slot2/NotHasData/Text: \"Empty\"", screen);
        Assert.DoesNotContain("CheckDeleteWindow", screen);
        Assert.False(File.Exists(Path.Combine(dir, "save2.json")));
    }

    [Fact]
    public void Exit_quits()
    {
        var game = new Game(dir);
        game.Run("click Canvas/MainMenu/ExitGame/Button");
        Assert.False(game.Over);
        game.Wait(3);
        Assert.True(game.Over);
    }

    [Fact]
    public void Background_strips_scroll()
    {
        var game = new Game(dir);
        var strip = game.Find("Canvas/Background/Strip1").transform;
        game.Wait(0.1f);
        float x = strip.position.x;
        game.Wait(1);
        Assert.Equal(x - 40, strip.position.x, 1);
    }
}
