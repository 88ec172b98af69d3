/*
 * Registers built-in defaults with Firebase Remote Config and starts a fetch on Start. On success
 * it activates the fetched values and announces them with a RemoteConfigUpdated message. The typed
 * getters read the current value for a key and fall back to the caller's default only when the key
 * has neither a remote nor a registered default value.
 */
using System.Collections.Generic;
using UniRx;
using Firebase.RemoteConfig;
using System.Threading.Tasks;

/// <summary>
/// Empty marker message, published after fetched values are active, so listeners can re-read their
/// settings.
/// </summary>
public class RemoteConfigUpdated { }

public class RemoteConfigWrapper : SingletonMono<RemoteConfigWrapper>
{
    /// <summary>
    /// These are registered as defaults, so their keys never report a static source. The getters
    /// therefore return these values rather than the caller's argument until a fetch overrides
    /// them; for example, GetIntValue("ads_frequency_second", 30) yields 60.
    /// </summary>
    static readonly Dictionary<string, object> DefaultSettings = new Dictionary<string, object>()
    {
        {"enabled_shop", false},
        {"enabled_banner", true},
        {"enabled_video", false},
        {"ads_hide_first_n_session", 0},
        {"ads_frequency_session", 1},
        {"ads_frequency_second", 60},
        {"ads_frequency_probability", 1.0},
        {"link_facebook", "https://social.example/example-game/"},
        {"id_leaderboard_main", "YOUR_LEADERBOARD_ID"},
        {"id_admob_appid", "YOUR_ADMOB_APP_ID"},
        {"id_admob_bannerid", "YOUR_ADMOB_BANNER_ID"},
        {"link_store", "market://details?id=com.example.puzzle"}
    };

    protected void Start()
    {
        FirebaseRemoteConfig.SetDefaults(DefaultSettings);

        Task fetchTask = FirebaseRemoteConfig.FetchAsync();
        fetchTask.ContinueWith(t => 
        {
            // A faulted or canceled fetch leaves the defaults active and publishes nothing.
            if (t.Status == TaskStatus.RanToCompletion)
            {
                // Activation happens before publishing so that listeners reading values on the
                // message see the fetched ones.
                FirebaseRemoteConfig.ActivateFetched();
                MessageBroker.Default.Publish(new RemoteConfigUpdated());
            }
        });
    }

    public int GetIntValue(string configName, int defaultValue = 0)
    {
        ConfigValue value = FirebaseRemoteConfig.GetValue(configName);
        return value.Source == ValueSource.StaticValue ? defaultValue : (int)value.LongValue;
    }

    public float GetFloatValue(string configName, float defaultValue = 0.0f)
    {
        ConfigValue value = FirebaseRemoteConfig.GetValue(configName);
        return value.Source == ValueSource.StaticValue ? defaultValue : (float)value.DoubleValue;
    }

    public bool GetBooleanValue(string configName, bool defaultValue = false)
    {
        ConfigValue value = FirebaseRemoteConfig.GetValue(configName);
        return value.Source == ValueSource.StaticValue ? defaultValue : value.BooleanValue;
    }

    public string GetStringValue(string configName, string defaultValue = "")
    {
        ConfigValue value = FirebaseRemoteConfig.GetValue(configName);
        return value.Source == ValueSource.StaticValue ? defaultValue : value.StringValue;
    }
}
