// Stand-in for Firebase Remote Config: not Firebase, a plain stand-in. The server is the JSON
// object in the file named by the setting REMOTE_CONFIG_FILE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        private static Dictionary<string, object> _defaults = new();
        private static Dictionary<string, object> _fetched;
        private static Dictionary<string, object> _active;

        public static void SetDefaults(IDictionary<string, object> defaults) => _defaults = new(defaults);

        /// <summary>Faulted when REMOTE_CONFIG_FILE is unset, missing or not a JSON object.</summary>
        public static Task FetchAsync()
        {
            // The file is read synchronously on the calling thread, so the returned task has
            // already finished; unlike Firebase, nothing is fetched over the network.
            try
            {
                string path = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
                if (string.IsNullOrEmpty(path))
                    throw new InvalidOperationException("remote config fetch failed: REMOTE_CONFIG_FILE is not set");
                var fetched = new Dictionary<string, object>();
                foreach (var pair in JObject.Parse(File.ReadAllText(path)))
                    fetched[pair.Key] = pair.Value is JValue v ? v.Value : pair.Value.ToString(Formatting.None);
                _fetched = fetched;
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        public static bool ActivateFetched()
        {
            if (_fetched == null)
                return false;
            _active = _fetched;
            _fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            if (_active != null && _active.TryGetValue(key, out object value))
                return new ConfigValue(value, ValueSource.RemoteValue);
            return _defaults.TryGetValue(key, out value) ? new ConfigValue(value, ValueSource.DefaultValue) : new ConfigValue(null, ValueSource.StaticValue);
        }
    }

    /// <summary>StaticValue: neither fetched nor a default.</summary>
    public enum ValueSource
    {
        StaticValue,
        DefaultValue,
        RemoteValue
    }

    public struct ConfigValue
    {
        private readonly string _text;

        internal ConfigValue(object value, ValueSource source)
        {
            Source = source;
            _text = value switch
            {
                null => "",
                bool b => b ? "true" : "false",
                IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                _ => value.ToString()
            };
        }

        public ValueSource Source { get; }
        public string StringValue => _text ?? "";
        public bool BooleanValue => bool.TryParse(StringValue, out bool b) ? b : StringValue == "1";
        public double DoubleValue => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        public long LongValue => long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? l : (long)DoubleValue;
    }
}
