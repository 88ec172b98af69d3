// One short test a job, each through the example host as the program joins the scripts.
using System.IO;
using Xunit;
using static GameProcess;

public class JobTests
{
    /// <summary>
    /// Row 2 as the tests expect it after the tap at 2 2 on the TwoPairs board, next to a score of
    /// 4.
    /// </summary>
    private const string Merged = "row 2: 32 64 4 8 32";
    /// <summary>
    /// The tests expect NoMoves to be open after the three-second wait and GameOver after the
    /// touch.
    /// </summary>
    private const string ToGameOver = "tap 2 2;wait 3;touch;wait 1";

    [Fact]
    public void StartShowsNineteenCellsWithTheTutorialInTheFirstSessionAndResumesAValidSave()
    {
        string first = new GameProcess().Run("show");
        // A hex board with n cells a side has 3n(n−1)+1 cells: 19 for n = 3 here, and 37 for n = 4
        // after the debug size change below.
        Assert.Equal(19, Cells(first));
        Assert.Contains("open popups: Tutorial", first);
        Assert.DoesNotContain("game_over", first);

        string resumed = new GameProcess().Board(OnePair).Run("show");
        Assert.Contains("row 2: 32 64 2 2 32", resumed);
        Assert.Contains("open popups: none", resumed);
    }

    [Fact]
    public void TappingAnEqualGroupMergesScoresRefillsAndKeepsTheHighScore()
    {
        var game = new GameProcess().Board(TwoPairs);
        string output = After(game.Run("tap 2 2;wait 2;quit"), "tap 2 2");
        Assert.Contains(Merged, output);
        Assert.Contains("Score: 4", output);
        Assert.Contains("sound: merge pitch 1.00", output);
        Assert.Contains("sound: merge_complete pitch 0.85", output);
        Assert.DoesNotContain("ascension", output);
        Assert.DoesNotContain("NoMoves", output);
        // A second Run on the same game reads the same data, so a high score of 4 after a restart
        // shows the score from the first run was kept.
        Assert.Contains("HighScore: 4", game.Run("click RestartButton;show"));
    }

    [Fact]
    public void TappingALoneCellDoesNothingAndCountsNoMove()
    {
        var game = new GameProcess().Board(OnePair);
        string output = After(game.Run("tap 4 2;wait 2;show;quit"), "tap 4 2");
        Assert.Contains("row 4: . . 64 . .", output);
        Assert.Contains("Score: 0", output);
        Assert.DoesNotContain("sound: merge", output);
        // Even a tap that merges nothing is written to the save as a move.
        Assert.Contains("\"Move\":1,", File.ReadAllText(game.SavePath));
    }

    [Fact]
    public void NoMovesLeftShowsNoMovesThenOnATouchGameOverAndReportsTheScore()
    {
        string output = new GameProcess().Board(OnePair).Run("click MenuButton;wait 1;click LeaderboardButton;click ContinueButton;wait 1;" + ToGameOver);
        Assert.Contains("open popups: NoMoves", After(output, "wait 3"));
        string gameOver = After(output, "touch");
        Assert.Contains("open popups: GameOver", gameOver);
        Assert.Contains("FinalScore: 4", gameOver);
        Assert.Contains("Best: 4", gameOver);
        Assert.Contains("MaxTileNumber: 64", gameOver);
        Assert.Contains("score submit callback True", output);
    }

    [Fact]
    public void RestartDealsANewBoardDeletesTheSaveResetsTheClockAndCountsASession()
    {
        // The extra save fields start the clock at 100 seconds. After the restart the time must
        // read under ten seconds, and the save file must be gone.
        var game = new GameProcess().Board(OnePair, "\"DataVersion\":1,\"Move\":1,\"GameTime\":100");
        string output = After(game.Run("click RestartButton;wait 1;show"), "click RestartButton");
        Assert.DoesNotContain("row 2: 32 64 2 2 32", output);
        Assert.Matches(@"TimeText: 00:0\d", Shown(output));
        // The start with a board logs session=2 in the analytics test, so session=3 here means the
        // restart counted one more session.
        Assert.Contains("event game_start: session=3", output);
        Assert.False(File.Exists(game.SavePath));
    }

    [Fact]
    public void TheGameIsSavedAfterAMoveOnPauseAndOnQuitAndResumedAtTheNextStart()
    {
        var game = new GameProcess().Board(TwoPairs);
        game.Run("tap 2 2;wait 2");
        Assert.Contains("\"Move\":2,", File.ReadAllText(game.SavePath));
        Assert.Contains(Merged, Shown(game.Run("show")));

        foreach (string command in new[] { "pause", "quit" })
        {
            // Each command runs on a freshly written OnePair save, so the check after it sees that
            // pause and quit each wrote the save again.
            game.Board(OnePair).Run(command);
            Assert.Contains("\"IsGameOver\":false", File.ReadAllText(game.SavePath));
        }
    }

    [Fact]
    public void ApplicationPauseStopsTheClockAndResumeRestartsIt()
    {
        string output = new GameProcess().Board(OnePair, "\"DataVersion\":1,\"Move\":1,\"GameTime\":100").Run("wait 1.5;pause;wait 3;show;resume;wait 3;show");
        // The clock starts at 100 s (01:40). After 1.5 s it shows 01:41, and three paused seconds
        // still leave it at 01:41. After resume and 3 s more, 104.5 s gives 01:44, or 01:43
        // depending on frame timing.
        Assert.Contains("TimeText: 01:41(00:00)", Shown(output, 1));
        Assert.Matches("TimeText: 01:4[34]", Shown(output, 2));
    }

    [Fact]
    public void PopupsOpenOneAtATimeCloseByButtonOrOutsideClickAndPauseTheGame()
    {
        string output = new GameProcess().Board(OnePair).Remote("{\"enabled_shop\": true}")
            .Run("click MenuButton;wait 1;tap 2 2;wait 2;show;click ShopButton;wait 1;show;click CloseShop;wait 1;show;click MenuButton;wait 1;click ClickBlocker;wait 1;show;tap 2 2;wait 2");
        Assert.Contains("open popups: Menu", Shown(output, 1));
        // The tap made while the Menu is open scores nothing, so an open popup stops play. The
        // same tap after the outside click closes the Menu scores 4.
        Assert.Contains("Score: 0", Shown(output, 1));
        Assert.Contains("open popups: Shop", Shown(output, 2));
        Assert.Contains("open popups: none", Shown(output, 3));
        Assert.Contains("open popups: none", Shown(output, 4));
        Assert.Contains("Score: 4", After(output, "tap 2 2"));
    }

    [Fact]
    public void TheSoundToggleSilencesButtonsAndIsRemembered()
    {
        var game = new GameProcess().Board(OnePair);
        string output = game.Run("click MenuButton;wait 1;click SoundToggle;click ContinueButton;quit");
        Assert.Contains("sound: button", After(output, "click MenuButton"));
        Assert.Contains("SoundIcon: sound_off", After(output, "click SoundToggle"));
        Assert.DoesNotContain("sound: button", After(output, "click ContinueButton"));

        string again = After(game.Run("click MenuButton;wait 1"), "click MenuButton");
        Assert.Contains("SoundIcon: sound_off", again);
        Assert.DoesNotContain("sound: button", again);
    }

    [Fact]
    public void TheShopIsOpenedByTheRemoteFlagAndItsStoreAnswersUnpaid()
    {
        // Without the remote flag the shop button cannot be clicked. With it, the store declines
        // unless a test pays, so the shop stays open and the banner stays.
        Assert.Contains("ShopButton: not clickable", new GameProcess().Board(OnePair).Run("click ShopButton"));

        string output = new GameProcess().Board(OnePair).Remote("{\"enabled_shop\": true}").Run("click ShopButton;wait 1;click BuyNoAds;wait 1");
        Assert.Contains("purchase failed ads.remove PaymentDeclined", output);
        Assert.Contains("open popups: Shop", output);
        Assert.DoesNotContain(": gone", output);
    }

    [Fact]
    public void TheBannerIsLoadedAtItsSizeWhileEnabledAndRemovedWhenTheRemoteTurnsItOff()
    {
        string on = new GameProcess().Board(OnePair).Run("wait 1");
        Assert.Contains("banner YOUR_ADMOB_BANNER_ID 360x56 at Bottom", on);
        Assert.DoesNotContain(": gone", on);

        // The remote flag turned off removes the banner that the default settings load at 360x56.
        Assert.Contains("360x56 at Bottom: gone", new GameProcess().Board(OnePair).Remote("{\"enabled_banner\": false}").Run("wait 1"));
    }

    [Fact]
    public void AVideoAdShowsOnANewGameNoMoreOftenThanTheSessionFrequency()
    {
        string output = new GameProcess().Board(OnePair)
            .Remote("{\"enabled_video\": true, \"ads_frequency_second\": 0, \"ads_frequency_session\": 1}")
            .Run("click RestartButton;wait 1;click RestartButton;wait 1");
        Assert.Equal(2, Count(output, "video ad shown"));
        Assert.Equal(1, Count(After(output, "click RestartButton"), "video ad shown"));
    }

    [Fact]
    public void RemoteConfigGivesDefaultsUntilFetchedValuesAreAppliedOnUpdate()
    {
        // Before any fetch the link and shop flag take their defaults. Fetched values replace
        // both, as the second run shows.
        string defaults = new GameProcess().Board(OnePair).Run("click MenuButton;wait 1;click FacebookButton;click ShopButton");
        Assert.Contains("open URL: https://social.example/example-game/", defaults);
        Assert.Contains("ShopButton: not clickable", defaults);

        string fetched = new GameProcess().Board(OnePair).Remote("{\"enabled_shop\": true, \"link_facebook\": \"https://fb.example/page\"}")
            .Run("click MenuButton;wait 1;click FacebookButton;click ShopButton;wait 1");
        Assert.Contains("open URL: https://fb.example/page", fetched);
        Assert.Contains("open popups: Shop", fetched);
    }

    [Fact]
    public void SigningInShowsTheLeaderboardAndAchievementsAndTheScoreGoesToTheFetchedLeaderboard()
    {
        string output = new GameProcess().Board(OnePair).Remote("{\"id_leaderboard_main\": \"LB_REMOTE\"}")
            .Run("click MenuButton;wait 1;click LeaderboardButton;click AchievementButton;click ContinueButton;wait 1;" + ToGameOver
                + ";click GameOverRestart;wait 1;click MenuButton;wait 1;click LeaderboardButton");
        // The leaderboard ID comes from the remote config. It has no score before the game over
        // and shows the final score of 4 when opened again after the restart.
        Assert.Contains("login callbackTrue", output);
        Assert.Contains("Play Games leaderboard LB_REMOTE: best score none yet", output);
        Assert.Contains("Play Games achievements shown", output);
        Assert.Contains("Play Games leaderboard LB_REMOTE: best score 4", After(output, "click LeaderboardButton"));
    }

    [Fact]
    public void TheFacebookAndStoreButtonsOpenTheirLinks()
    {
        string output = new GameProcess().Board(OnePair).Run("click MenuButton;wait 1;click FacebookButton;click StoreButton");
        Assert.Contains("open URL: https://social.example/example-game/", output);
        Assert.Contains("open URL: market://details?id=com.example.puzzle", output);
    }

    [Fact]
    public void ShareAtGameOverSharesTheScreenshotAndHidesItAgain()
    {
        string output = new GameProcess().Board(OnePair).Run(ToGameOver + ";click ShareButton;show");
        Assert.Contains("share sheet: [Hex Puzzle] Ha ha ha! (with screenshot)", output);
        Assert.DoesNotContain("ShareCard", output);
    }

    [Fact]
    public void AnalyticsLogGameStartRecordsAndGameOver()
    {
        string output = new GameProcess().Board(TwoPairs).Run("tap 2 2;wait 2;console Game Over");
        // Session, top number 4 and chain 2 all come from the single tap that merges on the
        // TwoPairs board. The game over event carries the same score.
        Assert.Contains("event game_start: session=2", output);
        Assert.Contains("event max_number_reached: session=2, max_number=4", output);
        Assert.Contains("event max_chain_reached: session=2, max_chain=2", output);
        Assert.Contains("event game_over: session=2, game_score=4, game_time=", output);
    }

    [Fact]
    public void TheDebugPanelChangesTheRulesAndBoardSizeAndShowsTheTime()
    {
        // With a minimum group size of 3, the pair at 2 2 no longer merges, so the score stays 0.
        // Size 4 gives the 37-cell board after the debug restart.
        string output = new GameProcess().Board(OnePair).Run("set MinConnectionSlider 3;tap 2 2;wait 2;set SizeSlider 4;click DebugRestart;wait 1;show");
        Assert.Contains("MinConnectionText: Min Connection: 3", output);
        Assert.Contains("Score: 0", After(output, "tap 2 2"));
        Assert.Contains("SizeText: Size: 4", output);
        Assert.Equal(37, Cells(output));
        Assert.Matches(@"TimeText: 00:0\d\(00:00\)", Shown(output));
    }

    [Fact]
    public void TheConsoleGameOverActionEndsTheGame()
    {
        string output = new GameProcess().Board(OnePair).Run("console Game Over;wait 1;console Nothing");
        Assert.Contains("open popups: NoMoves", output);
        Assert.Contains("no console action Nothing", output);
    }

    [Fact]
    public void TheFirebaseTokenIsLogged()
    {
        // The token is logged as 32 lowercase hexadecimal digits.
        Assert.Matches("Firebase token : [0-9a-f]{32}", new GameProcess().Board(OnePair).Run("wait 1"));
    }

    [Fact]
    public void RestorePurchasesClosesTheShopOffIPhone()
    {
        // Application.platform is always Android in this host, so the restore button takes the
        // path that closes the shop.
        string output = new GameProcess().Board(OnePair).Remote("{\"enabled_shop\": true}").Run("click ShopButton;wait 1;click RestoreButton;wait 1");
        Assert.Contains("open popups: Shop", After(output, "click ShopButton"));
        Assert.Contains("open popups: none", After(output, "click RestoreButton"));
    }

    [Fact]
    public void TheHudFollowsTheGameStateTheSplashHidesAndTheGameAreaIsScaled()
    {
        string output = new GameProcess().Board(OnePair).Run("console Game Over;wait 1;touch;wait 1;click GameOverRestart;wait 1");
        Assert.Contains("SplashText: (gone)", output);
        Assert.Contains("GameArea scale: 0.90", output);
        Assert.Contains("Score: (gone)", After(output, "console Game Over"));
        Assert.Contains("Score: 0", After(output, "click GameOverRestart"));
    }

    [Fact]
    public void AutoGameOverIsDismissedByATouchAndGameOverOpens()
    {
        // The same console game over as above, run with the autogameover argument: NoMoves still
        // opens first and the touch still leads to GameOver.
        string output = new GameProcess().Board(OnePair).Run("console Game Over;wait 1;touch;wait 1", "autogameover");
        Assert.Contains("open popups: NoMoves", After(output, "console Game Over"));
        Assert.Contains("open popups: GameOver", After(output, "touch"));
    }

    [Fact]
    public void TheTweenDemosMoveTheirTargets()
    {
        string basics = new GameProcess().Run("wait 0.9;wait 1.02", "basics");
        Assert.Contains("cubeA: position (-2.00, 2.00, 0.00)", After(basics, "wait 0.9"));
        Assert.Contains("cubeB: position (1.00, 2.00, 0.00)", After(basics, "wait 0.9"));
        Assert.Contains("cubeA: position (0.00, 0.00, 0.00)", After(basics, "wait 1.02"));

        string sequences = new GameProcess().Run("wait 0.9;wait 1;wait 6.1", "sequences");
        Assert.Contains("cube: position (2.96, 2.00, 0.00)", After(sequences, "wait 0.9"));
        Assert.Contains("cube: position (4.00, 2.00, 0.00) rotation (0.00, 135.00, 0.00) scale (1.00, 0.20, 1.00)", After(sequences, "wait 1"));
        Assert.Contains("cube: position (0.00, 0.00, 0.00) rotation (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00)", After(sequences, "wait 6.1"));
    }
}
