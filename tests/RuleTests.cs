// The rules the jobs rest on: scoring, save validity, sessions, ad conditions, records, max tile.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameProcess;

public class RuleTests
{
    [Fact]
    public void AGroupRisesByTheLogOfItsSizeScoresAndANewMaximumPlaysTheAscension()
    {
        // Tapping cell 2 0 merges the group of 6s filling row 2; After presumably keeps only the
        // output from the tap onward, so the checks below concern that move.
        string output = After(new GameProcess().Board("- 4 3 4 -|5 3 5 3 5|6 6 6 6 6|3 4 3 4 3|- - 5 - -").Run("tap 2 0;wait 3"), "tap 2 0");
        Assert.Contains("Score: 1280", output);
        // The tapped cell turns into 512 and the other four cells of the row become 8.
        Assert.Contains("row 2: 512 8 8 8 8", output);
        Assert.Contains("sound: ascension", output);
    }

    /// <summary>
    /// Each case changes one thing: a DataVersion of 2, a finished game, or an extra row with a
    /// cell the board cannot hold.
    /// </summary>
    [Theory]
    [InlineData("\"DataVersion\":2,\"Move\":1", OnePair)]
    [InlineData("\"DataVersion\":1,\"IsGameOver\":true", OnePair)]
    [InlineData("\"DataVersion\":1,\"Move\":1", OnePair + "|5")]
    public void ASaveOfAnotherVersionAFinishedGameOrAnUnknownCellStartsANewGame(string fields, string rows)
    {
        string shown = Shown(new GameProcess().Board(rows, fields).Run("show"));
        // This row would appear only if the OnePair save had loaded.
        Assert.DoesNotContain("row 2: 32 64 2 2 32", shown);
        Assert.Equal(19, Cells(shown));
    }

    [Fact]
    public void ARestartBeforeAnyMoveCountsNoSession()
    {
        string output = new GameProcess().Prefs("\"meta_session\":2").Run("click RestartButton");
        // Two game_start events that both carry session=2 show that the restart did not raise the
        // counter to 3.
        Assert.Equal(2, Count(output, "event game_start: session=2"));
    }

    [Theory]
    [InlineData("\"meta_session\":2")]
    [InlineData("\"meta_session\":5,\"meta_no_ads\":1")]
    public void NoVideoShowsInTheFirstSessionsOrAfterAdsWereRemoved(string prefs)
    {
        // Session 2 falls within the first three hidden sessions; session 5 is past them but has
        // meta_no_ads set.
        string output = new GameProcess().Prefs(prefs).Remote("{\"enabled_video\": true, \"ads_hide_first_n_session\": 3}").Run("wait 1");
        Assert.DoesNotContain("video ad shown", output);
    }

    [Fact]
    public void RecordsAreLoggedOnlyWhenTheStoredBestIsBeaten()
    {
        // The stored best tile (1024) and best chain (2) are set high enough that tapping TwoPairs
        // cannot beat them.
        var game = new GameProcess().Board(TwoPairs).Prefs("\"meta_session\":2,\"meta_maxReached\":1024,\"meta_maxChainLength\":2");
        string output = game.Run("tap 2 2;wait 2");
        Assert.DoesNotContain("max_number_reached", output);
        Assert.DoesNotContain("max_chain_reached", output);
    }

    [Fact]
    public void TheMaxTileOfANewGameCountsTheSpawnedTiles()
    {
        string output = new GameProcess().Prefs("\"meta_session\":2").Run("show;console Game Over;wait 1;touch;wait 1");
        // For "row 2: 512 8" the group is " 512 8", which splits into "", "512" and "8", so empty
        // entries and "." cells are dropped before the maximum is taken.
        int spawned = Regex.Matches(Shown(output), @"^row \d+:(.*)$", RegexOptions.Multiline)
            .SelectMany(m => m.Groups[1].Value.Split(' ')).Where(c => c != "" && c != ".").Max(int.Parse);
        Assert.Contains("MaxTileNumber: " + spawned, output);
    }
}
