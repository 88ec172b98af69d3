/*
 * Sets up Google Play Games at start and attempts a silent sign-in if nobody is authenticated. It
 * then reports each GameResult score to the main leaderboard, but only while a user is
 * authenticated. Both callbacks only log their outcome.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UniRx;

public class SocialController : MonoBehaviour
{
    private string _leaderboardId;

    protected void Start()
    {

        SocialAndroidPrepare();


        // check if user authenticated
        Debug.Log(Social.localUser);
        if (!Social.localUser.authenticated)
        {
            Debug.Log("not authenticated");
            // if not, login
            PlayGamesPlatform.Instance.Authenticate(OnStartUpLoginCallback, true);
        }

        // Score
        MessageBroker.Default.Receive<HexMatch.GameResult>().Subscribe(result =>
        {
            // A score from a game played while signed out is dropped, not queued.
            if (!Social.localUser.authenticated) return;

            Debug.Log("submit score " + result.Score);

            // Read on each submission, so the id fetched from remote config is used.
            _leaderboardId = SingletonMono<RemoteConfigWrapper>.Instance.GetStringValue("id_leaderboard_main", string.Empty);
            Social.ReportScore(result.Score, _leaderboardId, OnScoreSubmitCallback);

        }).AddTo(this);
    }

    private static void SocialAndroidPrepare()
    {
        var config = new PlayGamesClientConfiguration.Builder()
            .Build();

        // Activate the Google Play Games platform
        PlayGamesPlatform.InitializeInstance(config);
        // Activate makes Play Games the platform behind Unity's Social API, so the Social calls in
        // Start go through it.
        PlayGamesPlatform.Activate();
    }
    
    private void OnStartUpLoginCallback(bool success, string message)
    {
        Debug.Log("login callback" + success + " message : " + message);
    }

    private void OnScoreSubmitCallback(bool success)
    {
        Debug.Log("score submit callback " + success);
    }
}
