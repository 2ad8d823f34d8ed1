// Stand-in for the Unity engine (UnityEngine): the engine's services. Debug writes to standard
// output, PlayerPrefs live in a file so that they last across runs, Application.persistentDataPath
// is a folder that UNITY_PERSISTENT_DATA_PATH can choose, Resources loads the game's text assets
// from its Resources folder and the prefabs that the host registered, and Screen has a fixed size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every line logged, for the host's screen print and the tests.</summary>
        public static readonly List<string> Lines = new List<string>();
        static void Write(string kind, object message)
        {
            string line = kind + message;
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian
    }

    public static class Application
    {
        static string dataDir;
        public static string persistentDataPath
        {
            get
            {
                if (dataDir == null)
                {
                    dataDir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                        ?? Path.Combine(AppContext.BaseDirectory, "persistent");
                    Directory.CreateDirectory(dataDir);
                }
                return dataDir;
            }
            set { dataDir = value; if (value != null) Directory.CreateDirectory(value); }
        }
        /// <summary>The project's assets folder, where the editor tools write: the program's folder unless set.</summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        /// <summary>
        /// A fixed value here, where Unity gives the bundle identifier set in the player settings.
        /// </summary>
        public static string identifier => "com.survival.game";
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English;
        /// <summary>The last address that the game asked to open.</summary>
        public static string LastOpenedURL;
        public static void OpenURL(string url) { LastOpenedURL = url; Debug.Log("OpenURL: " + url); }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public static class Screen
    {
        /// <summary>
        /// The size and orientation are fixed here, where Unity reports the real window or device.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static ScreenOrientation orientation { get; } = ScreenOrientation.LandscapeLeft;
        /// <summary>
        /// Only stored here; in Unity it controls when the device's screen dims.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine name stands as the identifier here, where Unity gives an identifier
        /// generated for the device.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string deviceModel => "Host";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        /// <summary>
        /// The graphics, processor frequency and memory figures are zero here, where Unity reports
        /// the real hardware.
        /// </summary>
        public static int graphicsDeviceID => 0;
        public static int graphicsDeviceVendorID => 0;
        public static int graphicsMemorySize => 0;
        public static string processorType => "cpu";
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 0;
        public static int systemMemorySize => 0;
    }
    public enum DeviceType { Desktop }

    public static class QualitySettings
    {
        static int level = 2;
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300;
    }

    /// <summary>The on-screen keyboard: there is none, so it never shows.</summary>
    public static class TouchScreenKeyboard
    {
        public static bool visible => false;
    }

    public static class Input
    {
        internal static bool[] down = new bool[3];
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => down[button];
    }

    /// <summary>Preferences kept in a file beside the persistent data, so values last across runs.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static bool dirty;
        static string File => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_FILE")
            ?? Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Store S
        {
            get
            {
                if (store == null)
                    store = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(File)) : new Store();
                return store;
            }
        }
        /// <summary>Forgets what was read, so that the next read comes from the file again (a new run).</summary>
        public static void Reload() { store = null; dirty = false; }

        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static int GetInt(string key, int def = 0) => S.ints.TryGetValue(key, out var v) ? v : def;
        public static float GetFloat(string key, float def = 0) => S.floats.TryGetValue(key, out var v) ? v : def;
        public static string GetString(string key, string def = "") => S.strings.TryGetValue(key, out var v) ? v : def;
        public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; dirty = true; }
        public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; dirty = true; }
        public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; dirty = true; }
        static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
        public static void Save() { dirty = true; Flush(); }
        internal static void Flush()
        {
            if (!dirty || store == null) return;
            dirty = false;
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(store));
        }
    }

    public static class Resources
    {
        /// <summary>The game's Resources folder: UNITY_RESOURCES_PATH, else Resources beside the program.</summary>
        public static string Root => Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                var prefab = EngineHost.Prefab(path);
                if (prefab != null || type == typeof(GameObject)) return prefab;
            }
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault()
                : null;
            if (type == typeof(TextAsset) || type == typeof(Object))
                return file == null ? null : new TextAsset(System.IO.File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            if (typeof(Texture2D).IsAssignableFrom(type) || type == typeof(Sprite))
            {
                // A missing image still gives a 4x4 texture, or a sprite over one, here, where
                // Unity's Resources.Load gives null.
                var tex = new Texture2D(4, 4) { name = Path.GetFileName(path) };
                if (file != null) tex.LoadImage(System.IO.File.ReadAllBytes(file));
                if (type != typeof(Sprite)) return tex;
                var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                sprite.name = tex.name;
                return sprite;
            }
            // Art that this build does not hold: a blank placeholder of the asked type.
            return EngineHost.IsAssetType(type) ? EngineHost.Placeholder(type, Path.GetFileName(path)) : null;
        }
        /// <summary>
        /// Does nothing here; Unity unloads assets that nothing references and returns an operation
        /// to wait on.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Objects from JSON by their public fields, as Unity's serializer fills them.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also fills public properties with setters, which Unity's JsonUtility
        /// leaves untouched.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
