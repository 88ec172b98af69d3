/*
 * Shows a video ad each time the game's isGameOver flag changes to false, if remote-configured
 * limits allow it. Config values are reloaded on every remote config update message, and the
 * no-ads state is mirrored from NoAds. Each shown video records the time and session, which later
 * checks use to space videos apart.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UniRx;

public class VideoAds : MonoBehaviour
{
    /// <summary>
    /// MinValue starts make both spacing checks pass before any video has been shown.
    /// </summary>
    float _lastShownTime = float.MinValue;
    int _lastShownSession = int.MinValue;
    bool _noAdsBought = false;

    bool _adsEnabled = false;
    int _hideFirstNSession = 0;
    int _frequencySession = 0;
    int _frequencySecond = 0;
    float _frequencyProbability = 0;

    protected void Start()
    {
        SingletonMono<NoAds>.Instance.ShowAds.Subscribe(showAds => _noAdsBought = !showAds);

        // The current value is skipped on subscribe, so only later changes to false trigger a
        // video.
        SingletonMono<HexMatch>.Instance.isGameOver
            .SkipLatestValueOnSubscribe()
            .Where(s => !s)
            .Subscribe((b) =>
            {
                ShowVideo();
            });

        MessageBroker.Default.Receive<RemoteConfigUpdated>().Subscribe(_ => UpdateConfig()).AddTo(this);
        UpdateConfig();
    }

    void UpdateConfig()
    {
        _adsEnabled = SingletonMono<RemoteConfigWrapper>.Instance.GetBooleanValue("enabled_video", false);
        _hideFirstNSession = SingletonMono<RemoteConfigWrapper>.Instance.GetIntValue("ads_hide_first_n_session", 0);
        _frequencySession = SingletonMono<RemoteConfigWrapper>.Instance.GetIntValue("ads_frequency_session", 0);
        _frequencySecond = SingletonMono<RemoteConfigWrapper>.Instance.GetIntValue("ads_frequency_second", 0);
        _frequencyProbability = SingletonMono<RemoteConfigWrapper>.Instance.GetFloatValue("ads_frequency_probability", 0);
    }

    bool CanShowAds()
    {
        int session = PlayerPrefs.GetInt("meta_session");

        // Every condition must hold; a probability of 0 blocks all videos. More sessions than the
        // session frequency and more seconds than the seconds frequency must have passed since the
        // last video. The long cast keeps session minus int.MinValue from overflowing. Example:
        // frequency 2 with a video in session 5 allows the next from session 8.
        return _adsEnabled && !_noAdsBought && Random.value < _frequencyProbability
            && session >= _hideFirstNSession
            && _frequencySession < ((long)session - _lastShownSession)
            && _frequencySecond < Time.realtimeSinceStartup - _lastShownTime;
    }

    public void ShowVideo()
    {
        if (!Advertisement.IsReady())
        {
            return;
        }

        if (!CanShowAds())
        {
            return;
        }

        _lastShownTime = Time.realtimeSinceStartup;
        _lastShownSession = PlayerPrefs.GetInt("meta_session");
        ShowOptions options = new ShowOptions
        {
            resultCallback = HandleShowResult
        };

        Advertisement.Show(options);
    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
}
