// Stand-in for Unity's platform side (Time, Input, Screen, Camera, Application, PlayerPrefs,
// JsonUtility, Debug, Social, attributes): not Unity, plain replacements with the members the
// game's scripts call, plus setters the example host uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Equal to deltaTime here because this stub has no timeScale; in Unity the unscaled value
        /// ignores the time scale.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
        public static float time { get; private set; }
        /// <summary>
        /// Returns the summed frame time from Advance rather than wall-clock time as Unity does, so
        /// it does not move between Advance calls.
        /// </summary>
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
            frameCount++;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static bool _mouseDown;

        public static int touchCount => _touches.Length;
        public static Touch[] touches => _touches.ToArray();
        public static Touch GetTouch(int index) => _touches[index];
        /// <summary>
        /// Only button 0 is seen. The press stays true on every frame until Set changes it, unlike
        /// Unity, where it is true only on the frame of the press.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseDown;

        /// <summary>Host side: the touches and mouse press seen by the next frames.</summary>
        public static void Set(bool mouseDown, params Touch[] touches)
        {
            _mouseDown = mouseDown;
            _touches = touches;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 480;
    }

    /// <summary>An orthographic camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Finds any Camera, unlike Unity, which returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        private Vector2 HalfExtents => new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize);

        /// <summary>
        /// Ignores the camera's rotation, unlike Unity.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector2 h = HalfExtents;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * h.x, c.y + (p.y / Screen.height * 2 - 1) * h.y, c.z + p.z);
        }

        /// <summary>Host side: the inverse of ScreenToWorldPoint.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector2 h = HalfExtents;
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / h.x + 1) / 2 * Screen.width, ((p.y - c.y) / h.y + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        /// <summary>The folder named by the setting PERSISTENT_DATA_PATH, else one under the user's data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HexPuzzle");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string productName => "Hex Puzzle";
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("open URL: " + url);
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written on Save and at quit.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> _ints;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        /// <summary>
        /// Only int values can be kept, unlike Unity's PlayerPrefs, which also stores floats and
        /// strings.
        /// </summary>
        private static Dictionary<string, int> Ints => _ints ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Ints[key] = value;
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Ints));
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>Public fields only; lists are replaced, not appended; the serialization callbacks are called.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsNotSerialized).Cast<MemberInfo>().ToList();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Social
    {
        /// <summary>The platform a plug-in made active; none by default, signed out.</summary>
        public static ISocialPlatform Active { get; set; } = new NoPlatform();

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        private sealed class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;
            public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

// The game's files name these namespaces without using a member of them.
namespace UnityEngine.Rendering
{
    internal static class RenderingNamespace
    {
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    internal static class GameCenterNamespace
    {
    }
}
