// Stand-in for the Unity engine's small services (Debug, Application, Screen, Input, PlayerPrefs, JsonUtility, attributes): not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> all = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedState.Fill(so);
            all.Add(so);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
        internal override void DestroyNow() { if (destroyed) return; Messages.Call(this, "OnDisable"); Messages.Call(this, "OnDestroy"); base.DestroyNow(); all.Remove(this); }
    }

    public static class Debug
    {
        /// Every line logged, for tests and the example to read.
        public static readonly List<string> lines = new List<string>();

        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            lines.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        /// <summary>
        /// The DrawLine and DrawRay overloads do nothing here; Unity draws them in the editor's
        /// scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// This is always true in this stub, while Unity gives false in the editor outside play
        /// mode.
        /// </summary>
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// How many times the game asked to quit.
        public static int quitRequests { get; private set; }
        /// <summary>
        /// Unity closes the player here, but this stub only counts and logs the request, so the
        /// process keeps running.
        /// </summary>
        public static void Quit() { quitRequests++; Debug.Log("Application.Quit"); }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        /// <summary>
        /// Both overloads take effect at once in this stub, while Unity applies a resolution change
        /// at the end of the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, FullScreenMode mode) { Screen.width = width; Screen.height = height; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
    }

    public static class Input
    {
        // One pointer: the Rewired stand-in's mouse, which the example and tests move.
        public static Vector3 mousePosition
        {
            get { Vector2 p = Rewired.ReInput.controllers.Mouse.screenPosition; return new Vector3(p.x, p.y, 0f); }
        }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static Texture2D texture { get; private set; }
        /// <summary>
        /// Here the hotspot and cursor mode are ignored and only the texture is kept.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Cursor.texture = texture; }
    }

    // Kept in a file in the persistent data folder, as the engine keeps them on disk: read on first
    // use (a new process, after Engine.Reset, reads it again), written on every change.
    public static class PlayerPrefs
    {
        class Stored
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
        }

        static Dictionary<string, int> loaded;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, int> values
        {
            get
            {
                if (loaded == null)
                    loaded = File.Exists(FilePath) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(FilePath)).ints : new Dictionary<string, int>();
                return loaded;
            }
        }

        /// Forgets what was read, as a new process has not read the file yet.
        internal static void Forget() => loaded = null;

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() { loaded = new Dictionary<string, int>(); if (File.Exists(FilePath)) File.Delete(FilePath); }
        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(new Stored { ints = values }));
        }
    }

    public static class Resources
    {
        /// <summary>
        /// This stub completes the operation at once without unloading anything.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        /// <summary>
        /// System.Text.Json with IncludeFields writes public fields and public properties but skips
        /// private fields, so it differs from Unity's JsonUtility, which writes public and
        /// [SerializeField] private fields and no properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

// The game names these namespaces in using directives only; a namespace exists for the compiler
// only when it holds a type.
namespace UnityEngine.Serialization { internal static class NamespaceMarker { } }
namespace UnityEngine.Profiling { internal static class NamespaceMarker { } }
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Serializable as the engine's are: a component's serialized event field is an instance, never null.
    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}
