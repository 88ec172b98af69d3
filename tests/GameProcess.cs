// Test helper: runs the example host in its own process (the scripts keep static state) with a
// fresh data folder, and returns what it prints, spaces folded.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public sealed class GameProcess
{
    /// <summary>Colour indices by row, '-' where no cell: one equal pair (value 2) at 2_2 and 2_3, no other equal neighbours.</summary>
    public const string OnePair = "- 4 3 4 -|5 3 5 3 5|4 5 0 0 4|3 4 3 4 3|- - 5 - -";
    /// <summary>OnePair with a second pair (value 128) at 0_1 and 0_2.</summary>
    public const string TwoPairs = "- 6 6 4 -|5 3 5 3 5|4 5 0 0 4|3 4 3 4 3|- - 5 - -";

    public readonly string Data = Directory.CreateTempSubdirectory("hexgame").FullName;
    private string _remote = "";

    public string SavePath => Path.Combine(Data, "saved.json");

    public GameProcess Prefs(string entries)
    {
        File.WriteAllText(Path.Combine(Data, "playerprefs.json"), "{" + entries + "}");
        return this;
    }

    public GameProcess Remote(string json)
    {
        File.WriteAllText(_remote = Path.Combine(Data, "remote.json"), json);
        return this;
    }

    /// <summary>The game's own save, past the first session; refills all take colour index 'refill'.</summary>
    public GameProcess Board(string rows, string fields = "\"DataVersion\":1,\"Move\":1", int refill = 2)
    {
        var cells = rows.Split('|').SelectMany((row, i) => row.Split(' ').Select((c, j) => (c, i, j))).Where(x => x.c != "-");
        string hexes = string.Join(",", cells.Select(x => $"{{\"CellName\":\"grid{x.i}_{x.j}\",\"CellColor\":{x.c}}}"));
        string counters = string.Join(",", Enumerable.Range(0, 8).Select(k => $"{{\"Key\":{k},\"Value\":0}}"));
        File.WriteAllText(SavePath, $"{{{fields},\"HexList\":[{hexes}],\"RandomState\":{{\"MinColorIndex\":{refill},\"MaxColorIndex\":{refill},\"Counters\":[{counters}]}}}}");
        return Prefs("\"meta_session\":2");
    }

    /// <summary>Commands separated by ';'. No exception may be printed.</summary>
    public string Run(string commands, string scene = "game")
    {
        var info = new ProcessStartInfo("dotnet", new[] { typeof(Scenes).Assembly.Location, scene })
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        info.Environment["PERSISTENT_DATA_PATH"] = Data;
        info.Environment["REMOTE_CONFIG_FILE"] = _remote;
        using var process = Process.Start(info);
        process.StandardInput.Write(commands.Replace(";", "\n") + "\n");
        process.StandardInput.Close();
        string output = Regex.Replace(process.StandardOutput.ReadToEnd(), " +", " ");
        process.WaitForExit();
        Assert.DoesNotContain("Exception", output);
        return output;
    }

    /// <summary>What was printed after the last line that starts with the command.</summary>
    public static string After(string output, string command) => output.Substring(output.LastIndexOf("> " + command));

    /// <summary>The screen printed by the n-th 'show' (from 1), by default the last.</summary>
    public static string Shown(string output, int n = 0)
    {
        var shown = output.Split("\n> ").Where(part => part.StartsWith("show\n")).ToList();
        return shown[n == 0 ? shown.Count - 1 : n - 1];
    }

    /// <summary>Cells on the board in the last 'show'.</summary>
    public static int Cells(string output) =>
        Regex.Matches(Shown(output), @"^row \d+:(.*)$", RegexOptions.Multiline).Sum(m => m.Groups[1].Value.Split(' ').Count(c => c != "" && c != "."));

    public static int Count(string output, string text) => Regex.Matches(output, Regex.Escape(text)).Count;
}
