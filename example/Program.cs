// The engine's part for the game's scripts: builds a scene (Scenes.cs), runs frames, feeds touches,
// clicks and values from commands on stdin, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The screen as last printed; PrintChanges diffs against it, and "show" resets it to the full
    /// screen.
    /// </summary>
    private static List<string> _screen = new List<string>();

    public static int Main(string[] args)
    {
        // Invariant culture, so float.Parse in "wait" and "set" and the printed vectors and scales
        // use a dot on any locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string scene = args.Length > 0 ? args[0] : "game";
        if (!Scenes.Build(scene))
        {
            Console.Error.WriteLine("scenes: game, autogameover, basics, sequences");
            return 2;
        }
        // _screen starts empty, so this first print lists every line; the second shows only what
        // 0.1 s of frames changed.
        PrintChanges();
        Wait(0.1f);
        PrintChanges();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries treats runs of spaces as one; a blank line is skipped without an
            // echo.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            string rest = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                // A wrong word count falls through to the default branch and its command list.
                case "tap" when words.Length == 3:
                    Tap(words[1], words[2]);
                    break;
                case "touch":
                    Touch(new Vector2(Screen.width / 2f, 5));
                    break;
                case "click":
                    // The Button try is quiet; only the Toggle try reports, so "not clickable"
                    // prints once, when neither fits. A toggle is clicked by flipping isOn.
                    if (!Act(rest, o => o.GetComponent<Button>(), b => b.onClick.Invoke(), false))
                        Act(rest, o => o.GetComponent<Toggle>(), t => t.isOn = !t.isOn);
                    break;
                case "set" when words.Length == 3:
                    Set(words[1], words[2]);
                    break;
                case "console":
                    if (!LunarConsolePlugin.LunarConsole.RunAction(rest))
                        Console.WriteLine("no console action " + rest);
                    EngineLoop.Frame();
                    break;
                case "wait" when words.Length == 2:
                    Wait(float.Parse(words[1]));
                    break;
                case "pause":
                case "resume":
                    // True for pause, false for resume.
                    EngineLoop.SendToAll("OnApplicationPause", words[0] == "pause");
                    break;
                case "quit":
                    EngineLoop.Quit();
                    return 0;
                case "show":
                    _screen = Lines();
                    _screen.ForEach(Console.WriteLine);
                    // continue skips PrintChanges, as the help branch does.
                    continue;
                default:
                    Console.WriteLine("commands: tap I J, touch, click NAME, set NAME VALUE, console ACTION, wait S, pause, resume, quit, show");
                    continue;
            }
            PrintChanges();
        }
        return 0;
    }

    private static void Wait(float seconds)
    {
        // Runs seconds / FrameTime frames, rounded to nearest with ties to even; 0.1 s at a frame
        // time of 0.02 s gives 5 frames, and zero or negative seconds give none.
        for (int i = 0; i < Math.Round(seconds / EngineLoop.FrameTime); i++)
            EngineLoop.Frame();
    }

    /// <summary>One touch: a Began frame, then an Ended frame.</summary>
    private static void Touch(Vector2 point)
    {
        Input.Set(false, new Touch { position = point, phase = TouchPhase.Began });
        EngineLoop.Frame();
        Input.Set(false, new Touch { position = point, phase = TouchPhase.Ended });
        EngineLoop.Frame();
        // Clears the touch so later frames see none.
        Input.Set(false);
    }

    private static void Tap(string i, string j)
    {
        // i and j are used as typed, so "01" matches no cell; no board, or an inactive one, gives
        // no cell.
        var cell = Scenes.Board == null ? null : Cells().FirstOrDefault(c => c.name == $"grid{i}_{j}");
        if (cell == null)
        {
            Console.WriteLine($"no cell grid{i}_{j}");
            return;
        }
        Touch(Camera.main.WorldToScreenPoint(cell.transform.position));
    }

    private static void Set(string name, string value)
    {
        // Tried as Slider, Toggle, then Dropdown; the value is parsed inside act, so only once a
        // control was found.
        if (!Act(name, o => o.GetComponent<Slider>(), s => s.value = float.Parse(value), false)
            && !Act(name, o => o.GetComponent<Toggle>(), s => s.isOn = bool.Parse(value), false)
            && !Act(name, o => o.GetComponent<Dropdown>(), s => s.value = int.Parse(value), false))
            Console.WriteLine(name + ": nothing to set");
    }

    /// <summary>Acts on the control of the active object NAME, if it has one that is interactable.</summary>
    private static bool Act<T>(string name, Func<GameObject, T> find, Action<T> act, bool report = true) where T : Selectable
    {
        // The first active object with this exact name that has a T; same-named objects without
        // one are passed over.
        var control = EngineLoop.AllObjects.Where(o => o.name == name && o.activeInHierarchy).Select(find).FirstOrDefault(c => c != null);
        if (control == null || !control.interactable)
        {
            if (report)
                Console.WriteLine(name + ": not clickable");
            return false;
        }
        // One frame runs after the action, so its effects show before PrintChanges.
        EngineLoop.Run(() => act(control));
        EngineLoop.Frame();
        return true;
    }

    /// <summary>
    /// Direct children of Board only.
    /// </summary>
    private static IEnumerable<HexCell> Cells() =>
        Scenes.Board.gameObject.activeInHierarchy ? EngineLoop.AllObjects.Select(o => o.GetComponent<HexCell>()).Where(c => c != null && c.transform.parent == Scenes.Board) : new HexCell[0];

    /// <summary>What the screen shows: board rows, texts by object name, open popups, moved objects.</summary>
    private static List<string> Lines()
    {
        var lines = new List<string>();
        if (Scenes.Board != null)
        {
            var cells = Cells().ToDictionary(c => c.name);
            // Largest offset coordinate on either axis plus one: cells up to grid3_2 give max(3,
            // 2) + 1 = 4, a 4 by 4 grid.
            int size = cells.Count == 0 ? 0 : (int)cells.Values.Max(c => Math.Max(c.offsetCoordinate.x, c.offsetCoordinate.y)) + 1;
            // Six characters per column: the label plus * when highlighted, right-aligned, or a
            // dot where no cell is.
            for (int i = 0; i < size; i++)
                lines.Add($"row {i}:" + string.Concat(Enumerable.Range(0, size).Select(j =>
                    cells.TryGetValue($"grid{i}_{j}", out var c) ? $"{c.containedBubble.label.text + (c.isHighlighted ? "*" : ""),6}" : "     .")));
            lines.Add("open popups: " + string.Join(", ", Scenes.Popups.Where(p => p.gameObject.activeSelf).Select(p => p.name).DefaultIfEmpty("none")));
            lines.Add($"{Scenes.GameArea.name} scale: {Scenes.GameArea.localScale.x:0.00}");
        }
        // Bubble contents are left out, their labels being in the rows.
        foreach (var o in EngineLoop.AllObjects.Where(o => o.activeInHierarchy && o.GetComponentInParent<Bubble>() == null))
        {
            if (o.GetComponent<Text>() is Text text)
                lines.Add($"{o.name}: {text.text}");
            if (o.GetComponent<Image>() is Image image && image.sprite != null)
                lines.Add($"{o.name}: {image.sprite.name}");
        }
        foreach (var t in Scenes.Targets)
            lines.Add($"{t.name}: position {t.position} rotation {t.localEulerAngles} scale {t.localScale}");
        return lines;
    }

    /// <summary>Prints the lines of the screen that changed since it was last printed.</summary>
    private static void PrintChanges()
    {
        var now = Lines();
        // A line's key is the text before its first colon: an object name, "row 2", "open popups".
        var keys = new HashSet<string>(now.Select(l => l.Split(':')[0]));
        foreach (var gone in _screen.Where(l => !keys.Contains(l.Split(':')[0])))
            Console.WriteLine(gone.Split(':')[0] + ": (gone)");
        // Whole lines are compared, so a changed value reprints its line; Except prints identical
        // lines once.
        foreach (var line in now.Except(_screen))
            Console.WriteLine(line);
        _screen = now;
    }
}
