// Stand-in for the Google Play Games plug-in: not the plug-in, a plain stand-in. Sign-in is local;
// best scores are kept per leaderboard in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public sealed class PlayGamesClientConfiguration
    {
        public sealed class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private readonly Dictionary<string, long> _bestScores = new();
        private readonly LocalUser _user = new();

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance => _instance ??= new PlayGamesPlatform();

        /// <summary>Ignored once the platform is made.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config) => _instance ??= new PlayGamesPlatform();

        public static void Activate() => Social.Active = Instance;

        public ILocalUser localUser => _user;

        /// <summary>
        /// Sign-in fails only for a silent attempt before any sign-in. Any non-silent call succeeds
        /// at once, with the callback run before this returns, and no account or server is
        /// involved, unlike the plug-in.
        /// </summary>
        public void Authenticate(Action<bool, string> callback, bool silent)
        {
            if (!_user.authenticated && silent)
            {
                callback?.Invoke(false, "silent sign-in failed: no remembered account");
                return;
            }
            _user.authenticated = true;
            callback?.Invoke(true, "signed in");
        }

        public bool IsAuthenticated() => _user.authenticated;

        public void SignOut() => _user.authenticated = false;

        /// <summary>
        /// Scores stay in memory, keeping only the highest per board, and never reach a server. The
        /// callback runs before this returns.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_user.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            if (!_bestScores.TryGetValue(board, out long best) || score > best)
                _bestScores[board] = score;
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI(string id)
        {
            string best = _bestScores.TryGetValue(id, out long score) ? score.ToString() : "none yet";
            Debug.Log("Play Games leaderboard " + id + ": best score " + best);
        }

        public void ShowAchievementsUI() => Debug.Log("Play Games achievements shown");

        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public override string ToString() => "Play Games user (" + (authenticated ? "signed in" : "signed out") + ")";
        }
    }
}
