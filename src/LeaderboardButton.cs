/*
 * Shows the main Google Play Games leaderboard when the attached Button is clicked. If the player
 * is not authenticated, an interactive sign-in runs first, and a failed sign-in ends in SignOut
 * instead. The leaderboard id comes from remote config key id_leaderboard_main and is read once in
 * Start.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class LeaderboardButton : MonoBehaviour 
{
    private string _leaderboardId;

    protected void Start()
    {
        // A later remote config update is not picked up until this component starts again.
        _leaderboardId = SingletonMono<RemoteConfigWrapper>.Instance.GetStringValue("id_leaderboard_main", string.Empty);
        
        GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
        {
            ShowLeaderboard();
        });
    }

    private void ShowLeaderboard()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.Authenticate((success,message) =>
            {                 
                Debug.Log("login callback" + success + " message " + message );    
                
                if (!success)
                {
                    PlayGamesPlatform.Instance.SignOut();
                }
                else
                {
                    PlayGamesPlatform.Instance.ShowLeaderboardUI(_leaderboardId);
                }                
            }, false);
        }
        else
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(_leaderboardId);
        }            
    }
}
