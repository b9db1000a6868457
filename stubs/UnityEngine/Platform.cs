// Stand-in for the Unity engine: the platform services the scripts call (settings, logging,
// device facts, screen, input, resources). Values that a device would give are settings here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// The numeric values differ from Unity's: there, WindowsEditor is 7 and Android is 11.
    /// </summary>
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>
    /// This stub has only a few keys, numbered in order, unlike Unity, whose KeyCode values follow
    /// character codes (Backspace is 8).
    /// </summary>
    public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");

        /// <summary>URLs that OpenURL was asked to open, in order.</summary>
        public static readonly List<string> openedUrls = new List<string>();

        /// <summary>
        /// This is settable here, while Unity's Application.platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string identifier { get; set; } = "com.game.spaceshooter";
        public static string version { get; set; } = "1.0";
        public static bool runInBackground { get; set; }
        /// <summary>
        /// This is fixed false, unlike Unity, where it is true when running inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; }

        /// <summary>The save folder; setting another one reloads PlayerPrefs from it.</summary>
        public static string persistentDataPath
        {
            get => dataPath;
            // Unity gives no setter. Here a new path also drops the loaded PlayerPrefs.
            set
            {
                dataPath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Reload();
            }
        }

        /// <summary>
        /// This stub only records and logs the URL, whereas Unity hands it to the device to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        public static void Quit() => EngineLoop.Quit();

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>The device's advertising id, that RequestAdvertisingIdentifierAsync answers.</summary>
        public static string advertisingIdentifier { get; set; } = "ads-" + Environment.MachineName.ToLowerInvariant();

        /// <summary>Mobile platforms only; the answer comes on the next frame.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback)
        {
            if (!isMobilePlatform) return false;
            // Tracking is always reported enabled, with an empty error, rather than the device's
            // own setting.
            EngineLoop.RunOnMainThread(() => callback(advertisingIdentifier, true, ""));
            return true;
        }

        internal static void Log(string message, LogType type)
        {
            Console.WriteLine(message);
            // The stack trace passed on is always empty, unlike Unity, which supplies one.
            logMessageReceived?.Invoke(message, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(Convert.ToString(message, CultureInfo.InvariantCulture), LogType.Log);
        public static void LogWarning(object message) => Application.Log(Convert.ToString(message), LogType.Warning);
        public static void LogError(object message) => Application.Log(Convert.ToString(message), LogType.Error);
        public static void LogException(Exception exception) => Application.Log(exception.ToString(), LogType.Exception);
    }

    /// <summary>Settings kept in memory, written by Save (and on quit) to a file in the save folder.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        // Strings come back as written, even those that look like a date.
                        var stored = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath),
                            new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                        foreach (var pair in stored)
                            values[pair.Key] = pair.Value is double d ? (float)d : pair.Value is long l ? (int)l : pair.Value;
                    }
                }
                return values;
            }
        }

        internal static void Reload() => values = null;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var stored = new Dictionary<string, object>();
            foreach (var pair in Values) stored[pair.Key] = pair.Value is float f ? (double)f : pair.Value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored, new JsonSerializerSettings { FloatFormatHandling = FloatFormatHandling.String }));
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "device-" + Environment.MachineName.ToLowerInvariant();
        public static string deviceName { get; set; } = Environment.MachineName;
        public static string deviceModel { get; set; } = "Host Device";
        public static string operatingSystem { get; set; } = "Android OS 10 / API-29";
        /// <summary>
        /// This is fixed at 4096, unlike Unity, which reports the device's memory in megabytes.
        /// </summary>
        public static int systemMemorySize => 4096;
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are settable here, while Unity's Screen size is read-only.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// A key counts as pressed only after PressKey, until the frame's EndFrame. Unity reads the
        /// real device instead.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        /// <summary>The host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void EndFrame() => pressed.Clear();

        internal static void Reset()
        {
            pressed.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Resources
    {
        /// <summary>Every loaded object of that type, active or not.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type) =>
            EngineLoop.SceneObjects().SelectMany(go => go.components.Cast<Object>().Prepend(go)).Where(type.IsInstanceOfType).ToArray();

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();

        /// <summary>Reads Resources/&lt;path&gt;.json or .txt beside the program; null when missing.</summary>
        public static T Load<T>(string path) where T : Object
        {
            foreach (var ending in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ending);
                if (File.Exists(file) && typeof(T).IsAssignableFrom(typeof(TextAsset)))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
            }
            return null;
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }

    /// <summary>
    /// There is no Android runtime here: every call into Java throws, which the callers catch, except
    /// the static fields of a plugin's Java class that a stand-in class of the same full name provides
    /// (on the Android platform only, as a device of another platform has no Java).
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly Type standIn;

        public AndroidJavaObject(string className, params object[] args)
        {
            standIn = this is AndroidJavaClass && Application.platform == RuntimePlatform.Android ? typeof(AndroidJavaObject).Assembly.GetType(className) : null;
            if (standIn == null) throw new PlatformNotSupportedException("No Android runtime: " + className);
        }

        public T Call<T>(string methodName, params object[] args) => throw new PlatformNotSupportedException();
        public void Call(string methodName, params object[] args) => throw new PlatformNotSupportedException();
        public T GetStatic<T>(string fieldName) => standIn.GetField(fieldName) is System.Reflection.FieldInfo field ? (T)field.GetValue(null) : throw new PlatformNotSupportedException();
        public T CallStatic<T>(string methodName, params object[] args) => throw new PlatformNotSupportedException();
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>
        /// This is always below 1, because NextDouble excludes 1, whereas Unity's Random.value can
        /// return 1.
        /// </summary>
        public static float value => (float)random.NextDouble();

        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);

        /// <summary>
        /// The max is never reached here, unlike Unity, whose float Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }
}
