using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game's log: shadows UnityEngine.Debug in every file, passing messages on to it, and logs
/// analytics events with their parameters.
/// </summary>
public static class Debug
{
    public static void Log(object message) => UnityEngine.Debug.Log(message);

    public static void Log(object message, UnityEngine.Object context) => UnityEngine.Debug.Log(message, context);

    public static void LogWarning(object message) => UnityEngine.Debug.LogWarning(message);

    public static void LogError(object message) => UnityEngine.Debug.LogError(message);

    public static void LogError(object message, UnityEngine.Object context) => UnityEngine.Debug.LogError(message, context);

    public static void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        Log("event " + eventName + ": " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
    }
}
