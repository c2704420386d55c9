using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// What the tests that play the game share: a save folder of their own, the way in from the main menu, the player, the waiting.
public abstract class Play : IDisposable
{
    /// <summary>
    /// a fresh folder per test instance, so saves from parallel tests never meet
    /// </summary>
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
    protected Game game;

    public void Dispose()
    {
        // recursive, and nothing to do when no test wrote a file
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    #region Into the game
    // a save file written as SaveManager writes it, with the one piece of equipment worn if given
    protected void Save(string _scene, Vector2 _exit, int _souls = 0, int _health = 500, string _file = "save1.json", bool _passedTraining = false, string _equipment = null) =>
        new FileDataHandler(dir, _file, false).Save(new GameData { saveFileName = _file, sceneName = _scene, lastPlayedTime = "2025/1/1 12:00:00",
            soulAmount = _souls, currentPlayerHealth = _health, exitPosition = _exit, hasPassedTraining = _passedTraining,
            equipmentId = _equipment == null ? new() : new() { _equipment } });

    // the slot picked in the main menu, then the level given time to load
    protected void Continue(float _seconds = 3, int _slot = 1)
    {
        Run("click Canvas/MainMenu/StartGame/Button", "click Canvas/MainMenu/Archives/Slot" + _slot);
        game.Wait(_seconds);
    }

    // the game started and slot 1 picked: a new game in "Whispering Meadows", or the one saved there
    protected void NewGame()
    {
        game = new Game(dir);
        Continue();
        // with save1.json already written this continues that save, so the check holds only for
        // saves in "Whispering Meadows"
        Assert.StartsWith("Whispering Meadows", Screen);
    }

    // a game saved in "Whispering Meadows" at the given place with these souls and health, continued
    protected void Saved(int _souls, int _health = 500, float _x = 0, float _y = -1)
    {
        // without _x and _y the player starts at (0, -1)
        Save("Whispering Meadows", new Vector2(_x, _y), _souls, _health);
        NewGame();
    }

    // saved from the options panel, which goes back to the menu, then the slot continued
    protected void SaveAndContinue(int _slot = 1)
    {
        Run("tap x", "click Canvas/Options/Save");
        game.Wait(1);
        Continue(_slot: _slot);
    }
    #endregion

    protected void Run(params string[] _lines)
    {
        // every line must come back empty; any output from the game fails the test at that line
        foreach (var line in _lines) Assert.Equal("", game.Run(line));
    }

    // the skill tree opened with its key, each skill clicked (right: locked again), closed
    protected void Tree(params string[] _skills)
    {
        Run("tap b");
        // a name like "Dash right" right-clicks, which locks the skill again
        foreach (var s in _skills) Run("click Canvas/SkillTree/" + s);
        Run("tap b");
    }

    protected string Screen => game.Show();
    protected static Player P => PlayerManager.instance.player;
    protected static float X => P.transform.position.x;
    protected static int Health => P.stats.currentHealth;
    protected static int Souls => PlayerManager.instance.soulAmount;
    protected static T Enemy<T>() where T : Enemy => Object.FindObjectsOfType<T>().FirstOrDefault();
    protected static string State(Enemy _enemy) => _enemy.stateMachine.currentState?.GetType().Name;
    protected static ItemObject[] Lying(string _item) => Object.FindObjectsOfType<ItemObject>().Where(i => i.name == "Item Object-" + _item).ToArray();

    // frame by frame until the condition holds or the time is up
    protected bool Until(Func<bool> _condition, float _seconds)
    {
        // at most _seconds × 60 frames, e.g. 2 seconds give up to 120 calls to EachFrame
        for (int i = 0; i < _seconds * 60 && !_condition(); i++)
        {
            EachFrame();
            game.Wait(Game.FrameTime);
        }
        // checked once more so a condition met on the last frame still counts
        return _condition();
    }

    // what a test does before each frame it waits for
    protected virtual void EachFrame() { }
}
