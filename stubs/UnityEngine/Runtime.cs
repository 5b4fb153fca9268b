// Stand-in for Unity's runtime services (UnityEngine): time, input fed by the host, logging, the
// application, resources registered by the host, JSON, layers and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's runtime services with input fed by the host, logging and URLs that only
    /// print, resources the host registers, and System.Text.Json in place of Unity's serializer.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>The frame's time, or the fixed step inside FixedUpdate and the physics messages.</summary>
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float smoothDeltaTime => Engine.FrameTime;
    }

    public enum KeyCode { Space, Escape, DownArrow, LeftShift }
    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>Keys and touches that the host feeds for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static bool touch;
        public static void Press(KeyCode key) => down.Add(key);
        public static void Tap() => touch = true;

        internal static void Clear()
        {
            down.Clear();
            touch = false;
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// GetKey here matches GetKeyDown, true only for keys pressed since the last Clear, unlike
        /// Unity, where GetKey stays true while a key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static int touchCount => touch ? 1 : 0;
        /// <summary>
        /// The index is ignored and the phase is always Began.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began };
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogWarning(object message) => Engine.Print("Warning: " + message);
        public static void LogError(object message) => Engine.Print("Error: " + message);
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Only prints the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("[url opened] " + url);
        public static void Quit() => Engine.Quit = true;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) => assets[path] = asset;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type) => assets.TryGetValue(path, out var o) && type.IsInstanceOfType(o) ? o : null;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException(e.Message); }
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only Default and UI are known, unlike Unity, which also maps its other built-in layers.
        /// </summary>
        public static int NameToLayer(string name) => name == "Default" ? 0 : name == "UI" ? 5 : -1;
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }
}
