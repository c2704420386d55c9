// The game as a player drives it: typed commands in, the screen as text out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// One engine session driven by text: the constructor starts it at the main menu, Run turns each
/// typed line into input and frame steps, and Show prints the loaded objects. Show writes paths in
/// the same Name[n] form that Find and Child read, so a printed path can be typed back into click,
/// hover, slider or toggle.
/// </summary>
public class Game
{
    public const float FrameTime = 1f / 60;
    bool quitTyped;

    /// <summary>
    /// The engine and every static reference into the game are cleared before anything loads, so a
    /// second Game in the same process starts clean. The scenes, data path and seed are set before
    /// the first scene loads, and one frame is stepped so the menu is running when the constructor
    /// returns.
    /// </summary>
    public Game(string dataDir, int seed = 0)
    {
        EngineHost.Reset();
        ForgetStatics();
        Scenes.Register();
        EngineHost.SetDataPath(dataDir);
        EngineHost.SeedRandom(seed);
        EngineHost.LoadFirstScene("Main Menu");
        EngineHost.Step(FrameTime);   // the first frame: every Start has run
    }

    /// <summary>True once `quit` was typed or the game called Application.Quit.</summary>
    public bool Over => quitTyped || EngineHost.QuitRequested;

    /// <summary>
    /// Seconds become whole frames by rounding: 0.5 gives 30 frames, 0.005 gives none, and so does
    /// a negative time. The loop ends early once the engine asks to quit.
    /// </summary>
    public void Wait(float seconds)
    {
        int frames = Mathf.RoundToInt(seconds * 60);
        for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) EngineHost.Step(FrameTime);
    }

    /// <summary>Runs one typed command and returns what it prints; an input runs the one frame that sees it.</summary>
    public string Run(string line)
    {
        // Everything from '#' on is a remark, so "tap j # jump" runs "tap j". A blank line steps
        // no frame.
        int hash = line.IndexOf('#');
        string text = (hash >= 0 ? line.Substring(0, hash) : line).Trim();
        if (text.Length == 0) return "";
        // The first word is the command and the trimmed remainder its argument: "hold a 2" gives
        // "hold" and "a 2".
        int space = text.IndexOf(' ');
        string cmd = space < 0 ? text : text.Substring(0, space);
        string rest = space < 0 ? "" : text.Substring(space + 1).Trim();
        switch (cmd)
        {
            case "quit": quitTyped = true; return "";
            case "show": return Show();
            case "wait":
                // The invariant culture keeps "0.5" meaning a half under any system locale. A bad
                // number prints a message and steps nothing.
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) return "wait needs seconds: " + rest;
                Wait(s);
                return "";
            // This case stands before the plain press, release and tap cases, so an empty key is
            // reported before it can reach Key.
            case "press" or "release" or "tap" when rest.Length == 0: return cmd + " needs a key";
            // The key stays down across later frames until a release. The single frame stepped
            // here is the first one that sees the press.
            case "press": EngineHost.PressKey(Key(rest)); return Frame();
            case "release": EngineHost.ReleaseKey(Key(rest)); return Frame();
            // Each of the press and the release gets a frame of its own.
            case "tap":
                EngineHost.PressKey(Key(rest)); Frame();
                EngineHost.ReleaseKey(Key(rest)); return Frame();
            case "hold":
            {
                // The last word is the time and the rest is the key: "hold d 1.5" presses
                // <Keyboard>/d, steps 90 frames, releases and steps one more. Without a space the
                // time is empty and the parse fails.
                var (key, value) = SplitLast(rest);
                if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float secs)) return "hold needs a key and seconds: " + rest;
                EngineHost.PressKey(Key(key)); Wait(secs);
                EngineHost.ReleaseKey(Key(key)); return Frame();
            }
            case "mouse":
            {
                // This command needs exactly two numbers. The position is set without stepping a
                // frame, so it takes effect with the next command that steps one.
                var p = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (p.Length != 2 || !float.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    || !float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return "mouse needs X Y: " + rest;
                EngineHost.SetMousePosition(new Vector2(x, y));
                return "";
            }
            case "click":
            {
                // A trailing " right" (six characters) picks the right button, so "Canvas/Play
                // right" clicks Canvas/Play. Down, Up and Click are all sent before the one frame
                // is stepped.
                bool right = rest.EndsWith(" right");
                string path = right ? rest.Substring(0, rest.Length - 6).Trim() : rest;
                var go = Find(path);
                if (go == null) return "no object at " + path;
                EngineHost.SendPointer(go, PointerKind.Down, right);
                EngineHost.SendPointer(go, PointerKind.Up, right);
                EngineHost.SendPointer(go, PointerKind.Click, right);
                return Frame();
            }
            case "hover":
            case "leave":
            {
                var go = Find(rest);
                if (go == null) return "no object at " + rest;
                EngineHost.SendPointer(go, cmd == "hover" ? PointerKind.Enter : PointerKind.Exit);
                return Frame();
            }
            case "slider":
            {
                // The value is the last word, so a path with spaces still works: "Canvas/Music
                // Volume 0.3". The path is checked before the value, and the value is written
                // straight to the slider.
                var (path, value) = SplitLast(rest);
                var slider = Find(path)?.GetComponent<Slider>();
                if (slider == null) return "no slider at " + path;
                if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) return "slider needs a value: " + rest;
                slider.value = v;
                return Frame();
            }
            case "toggle":
            {
                // This flips the state rather than setting it, so two toggle commands leave it as
                // it was.
                var toggle = Find(rest)?.GetComponent<Toggle>();
                if (toggle == null) return "no toggle at " + rest;
                toggle.isOn = !toggle.isOn;
                return Frame();
            }
            default: return "unknown command: " + cmd;
        }
    }

    static string Frame()
    {
        EngineHost.Step(FrameTime);
        return "";
    }

    /// <summary>A key as a binding path: `j` is `&lt;Keyboard&gt;/j`.</summary>
    public static string Key(string key) => key.StartsWith("<") ? key : "<Keyboard>/" + key;

    /// <summary>
    /// Splits at the last space into a trimmed head and the last word. With no space the whole text
    /// is the head and the tail is empty.
    /// </summary>
    static (string, string) SplitLast(string s)
    {
        int i = s.LastIndexOf(' ');
        return i < 0 ? (s, "") : (s.Substring(0, i).Trim(), s.Substring(i + 1));
    }

    /// <summary>The object at a hierarchy path from a root object's name, e.g. `Canvas/Options/Save`.</summary>
    public GameObject Find(string path)
    {
        // Slashes at either end are dropped, so "/Canvas/Options/" reads as Canvas, then Options.
        // The first part names a root.
        var parts = path.Trim().Trim('/').Split('/');
        // Roots may share a name. Each is tried in turn, and the first one along which every later
        // part resolves wins.
        foreach (var root in Roots().Where(r => r.name == parts[0]))
        {
            var t = root.transform;
            for (int i = 1; i < parts.Length && t != null; i++) t = Child(t, parts[i]);
            if (t != null) return t.gameObject;
        }
        return null;
    }

    // "Name" is the first child so named, "Name[2]" the second
    static Transform Child(Transform t, string name)
    {
        // A trailing [n] counts down on each child of that name, and the child where the count
        // reaches zero is returned: "Slot[3]" gives the third Slot. "Slot[0]" never reaches zero
        // and gives null, as does asking for more children than there are.
        int nth = 1;
        var m = Regex.Match(name, @"^(.*)\[(\d+)\]$");
        if (m.Success) { name = m.Groups[1].Value; nth = int.Parse(m.Groups[2].Value); }
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).name == name && --nth == 0) return t.GetChild(i);
        return null;
    }

    /// <summary>
    /// Inactive roots are included, so Find reaches hidden objects. Show filters to active roots
    /// itself.
    /// </summary>
    static IEnumerable<GameObject> Roots() =>
        Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null).Select(t => t.gameObject);

    /// <summary>
    /// Builds the path Find reads back. Each earlier sibling with the same name raises nth, so the
    /// third child named Slot is written "Slot[3]" and the first gets no suffix.
    /// </summary>
    static string Path(Transform t)
    {
        if (t.parent == null) return t.name;
        int nth = 1;
        for (int i = 0; t.parent.GetChild(i) != t; i++) if (t.parent.GetChild(i).name == t.name) nth++;
        return Path(t.parent) + "/" + t.name + (nth > 1 ? "[" + nth + "]" : "");
    }

    /// <summary>
    /// Two decimals with a dot in every locale: 3 prints "3.00". P keeps only x and y.
    /// </summary>
    static string F(float v) => v.ToString("0.00", CultureInfo.InvariantCulture);
    static string P(Vector3 p) => "(" + F(p.x) + ", " + F(p.y) + ")";

    /// <summary>
    /// A component counts as a game script only when its type is in Player's assembly; engine and
    /// UI library components fail this test, and a null component is no script.
    /// </summary>
    static readonly Assembly game = typeof(Player).Assembly;
    static bool IsGameScript(Component c) => c != null && c.GetType().Assembly == game;
    /// <summary>
    /// A public static field named instance marks a manager, which is kept out of the object lines.
    /// </summary>
    static bool IsSingleton(Component c) => c.GetType().GetField("instance", BindingFlags.Public | BindingFlags.Static) != null;

    /// <summary>The screen as text: scene, time, pause; player; enemies; other game objects; the UI that shows something.</summary>
    public string Show()
    {
        var sb = new StringBuilder();
        bool paused = UI.instance != null && UI.instance.isGamePaused;
        // The first line reads, for example, "Main Menu  time 0.02  running". Without a UI
        // singleton the game shows as running.
        sb.AppendLine(SceneManager.GetActiveScene().name + "  time " + F(Time.time) + "  " + (paused ? "paused" : "running"));

        // The health bar counts as shown when any image under it, other than an element slot, has
        // alpha above 0. The state name is empty when there is no state machine or state.
        foreach (var p in Object.FindObjectsOfType<Player>())
        {
            var st = p.GetComponent<PlayerStats>();
            sb.AppendLine("player " + P(p.transform.position) + " facing " + (p.facingRight > 0 ? "right" : "left")
                + "  " + p.stateMachine?.currentState?.GetType().Name
                + "  health " + st.currentHealth + "/" + st.maxHealth.GetValue()
                + "  souls " + (PlayerManager.instance != null ? PlayerManager.instance.soulAmount : 0)
                + "  ailments " + Ailments(st)
                + "  health bar " + (p.healthUI.GetComponentsInChildren<Image>().Any(i => i.GetComponent<ElementsPresentSlot_UI>() == null && i.color.a > 0) ? "shown" : "hidden"));
        }

        foreach (var e in Object.FindObjectsOfType<Enemy>())
        {
            var st = e.GetComponent<CharacterStats>();
            sb.AppendLine("enemy " + e.name + " " + P(e.transform.position) + "  " + e.stateMachine?.currentState?.GetType().Name
                + "  health " + st.currentHealth + "/" + st.maxHealth.GetValue() + (st.isDead ? "  dead" : ""));
        }

        // Only active roots are walked, world objects first and then UI roots, which are
        // RectTransforms. Each UI root gets its own set of labels already printed.
        var roots = Roots().Where(r => r.activeInHierarchy).ToList();
        foreach (var r in roots) Objects(r.transform, sb);
        foreach (var r in roots.Where(r => r.transform is RectTransform)) UiLines(r.transform, sb, new HashSet<Object>());
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// The order is fixed and the names are joined without spaces, e.g. "frozen,fired"; the result
    /// is "none" when no flag is set.
    /// </summary>
    static string Ailments(CharacterStats s)
    {
        var list = new List<string>();
        if (s.isFrozen) list.Add("frozen");
        if (s.isThundered) list.Add("thundered");
        if (s.isFired) list.Add("fired");
        if (s.isMelted) list.Add("melted");
        if (s.isSuperconducted) list.Add("superconducted");
        if (s.isOverloaded) list.Add("overloaded");
        return list.Count == 0 ? "none" : string.Join(",", list);
    }

    // world objects carrying a game script, outside the UI, the player and the enemies (managers left out)
    static void Objects(Transform t, StringBuilder sb)
    {
        // An inactive object, a UI element, the player or an enemy ends the walk here, children
        // included.
        if (!t.gameObject.activeInHierarchy || t is RectTransform || t.GetComponent<Player>() != null || t.GetComponent<Enemy>() != null) return;
        // A non-manager with a game script gets one line and its children are skipped. A manager
        // or a plain object passes the walk to its children, so objects under a manager still
        // appear.
        var scripts = t.GetComponents<MonoBehaviour>().Where(IsGameScript).ToList();
        if (scripts.Count > 0 && !scripts.Any(IsSingleton))
        {
            sb.AppendLine("object " + t.name + " " + P(t.position) + Detail(t.gameObject));
            return;
        }
        for (int i = 0; i < t.childCount; i++) Objects(t.GetChild(i), sb);
    }

    /// <summary>
    /// Each known component adds its state to the line. Then every active GameObject field of a
    /// game script whose name ends in Button, private ones included, is named by splitting at
    /// capitals: an active headOutButton gives "  head out shown".
    /// </summary>
    static string Detail(GameObject go)
    {
        var d = "";
        if (go.GetComponent<Candle>() is Candle c && c != null) d += c.isSparked ? "  lit" : "  unlit";
        if (go.GetComponent<Sign>() is Sign s && s != null) d += "  to " + s.targetSceneName;
        if (go.GetComponent<Chest>() is Chest ch && ch != null) d += ch.isOpened ? "  opened" : "  closed";
        if (go.GetComponent<NPC>() is NPC n && n != null) d += "  facing " + (n.anim.transform.right.x > 0 ? "right" : "left") + (n.hasTalked ? "  talked" : "");
        if (go.GetComponent<SoulController>() is SoulController soul && soul != null) d += "  souls " + soul.soulAmount;
        // the prompts an object shows over itself (head out, open, talk, shop)
        foreach (var m in go.GetComponents<MonoBehaviour>().Where(IsGameScript))
            foreach (var f in m.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.FieldType == typeof(GameObject) && f.Name.EndsWith("Button") && f.GetValue(m) is GameObject b && b != null && b.activeInHierarchy)
                    d += "  " + Regex.Replace(f.Name.Substring(0, f.Name.Length - 6), "([A-Z])", " $1").ToLower() + " shown";
        return d;
    }

    // every active UI element that shows something, one line each
    static void UiLines(Transform t, StringBuilder sb, HashSet<Object> shown)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var parts = new List<string>();
        // A button takes as its label the first non-empty text under it. That text is recorded in
        // shown, so its own line does not repeat it.
        if (t.GetComponent<Button>() is Button b && b != null)
        {
            var label = t.GetComponentsInChildren<TMP_Text>().FirstOrDefault(x => !string.IsNullOrEmpty(x.text));
            if (label != null) shown.Add(label);
            parts.Add(label != null ? "button \"" + label.text + "\"" : "button");
        }
        if (t.GetComponent<Toggle>() is Toggle tg && tg != null) parts.Add("toggle " + (tg.isOn ? "on" : "off"));
        if (t.GetComponent<Slider>() is Slider sl && sl != null) parts.Add("slider " + F(sl.value) + " of " + F(sl.maxValue));
        if (t.GetComponent<TMP_Text>() is TMP_Text tx && tx != null && tx.enabled && !shown.Contains(tx) && !string.IsNullOrEmpty(tx.text)) parts.Add("\"" + tx.text + "\"");
        // A full image prints nothing, while a partly filled one prints its fill, e.g. "fill
        // 0.25".
        if (t.GetComponent<Image>() is Image im && im != null && im.fillAmount < 1) parts.Add("fill " + F(im.fillAmount));
        // Any game script that handles pointer or UI events and is not one of the two known kinds
        // is listed by its type name.
        foreach (var c in t.GetComponents<MonoBehaviour>().Where(IsGameScript))
        {
            if (c is SkillTreeSlot_UI slot) parts.Add("skill " + (slot.unlocked ? "unlocked" : "locked"));
            else if (c is MainMenuBackground) parts.Add("strip at x " + F(t.position.x));
            else if (c is IEventSystemHandler) parts.Add(c.GetType().Name);
        }
        if (parts.Count > 0) sb.AppendLine(Path(t) + ": " + string.Join("  ", parts));
        // Children come after their parent, so a button's label is already in shown when the walk
        // reaches it.
        for (int i = 0; i < t.childCount; i++) UiLines(t.GetChild(i), sb, shown);
    }

    // a fresh start, as a new run of the program has: no singleton or chosen save left from before
    static void ForgetStatics()
    {
        // Only assignable static fields of UnityEngine.Object or GameData type are nulled; const
        // and readonly fields are left alone. Open generic definitions are skipped because their
        // static fields cannot be set by reflection.
        foreach (var type in game.GetTypes().Where(x => !x.IsGenericTypeDefinition))
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && (typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameData)))
                    f.SetValue(null, null);
    }
}
