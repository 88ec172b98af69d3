/*
 * Opens the Google Play Games achievements screen when the attached Button is clicked. If the
 * player is not signed in, sign-in runs first; a failed sign-in ends in SignOut and shows nothing.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class AchievementButton : MonoBehaviour 
{

    protected void Start()
    {
        GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
        {
            ShowAchievement();
        });
    }

    private void ShowAchievement()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            // Passing false requests the interactive sign-in, and the achievements screen opens
            // only from inside the callback on success.
            PlayGamesPlatform.Instance.Authenticate((success, message) =>            
            {
                Debug.Log("login callback" + success + " message " + message );    
                if (!success)
                {
                    PlayGamesPlatform.Instance.SignOut();
                }
                else
                {
                    PlayGamesPlatform.Instance.ShowAchievementsUI();
                }   
            }, false);            
        }
        else
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
    }
}
