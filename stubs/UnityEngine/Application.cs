// Stand-in for the Unity engine: Application paths and settings, PlayerPrefs kept in a file, and the
// AndroidJavaClass/AndroidJavaObject bridge that records each call to the host app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, Unknown = 43 }

    public static class Application
    {
        static string s_DataPath;
        static string s_PersistentDataPath;
        /// <summary>The repo's Assets folder unless the host sets another.</summary>
        public static string dataPath
        {
            get => s_DataPath ??= FindAssets();
            set => s_DataPath = value;
        }
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath
        {
            get { if (s_PersistentDataPath == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent"); return s_PersistentDataPath; }
            // Unity's persistentDataPath is read-only, but this stub lets the host set it. Setting
            // it also creates the folder and drops the cached PlayerPrefs, so they are read again
            // from PlayerPrefs.json in the new folder.
            set { s_PersistentDataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }
        public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static string version => "1.0";
        public static string productName => "App";
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Quit does nothing here, whereas Unity closes the player; OpenURL only logs the address
        /// instead of opening it.
        /// </summary>
        public static void Quit() { }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        static string FindAssets()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "StreamingAssets"))) return Path.Combine(d.FullName, "Assets").Replace('\\', '/');
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
                return s_Values;
            }
        }
        internal static void Reload() => s_Values = null;
        /// <summary>
        /// Each Set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    /// <summary>A call from Unity to the host app, as the AndroidJavaObject stand-in recorded it.</summary>
    public sealed class HostCall
    {
        public string Method; public object[] Args;
        public override string ToString() => $"{Method}({string.Join(", ", Args.Select(a => a?.ToString() ?? "null"))})";
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every call made on the host app's activity, in order. Not part of Unity's API.</summary>
        public static readonly List<HostCall> HostCalls = new List<HostCall>();
        protected readonly string m_ClassName;
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
        /// <summary>
        /// Nothing reaches Java: the call is only recorded in HostCalls and echoed to Engine.Out.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            var call = new HostCall { Method = methodName, Args = args ?? new object[0] };
            lock (HostCalls) HostCalls.Add(call);
            Engine.Out.WriteLine("host <- " + call);
        }
        /// <summary>
        /// No Java result is ever fetched: Call&lt;T&gt;, Get&lt;T&gt; and CallStatic&lt;T&gt; give
        /// default, unlike Unity, which returns the Java value.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default; }
        public T Get<T>(string fieldName) => default;
        public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default;
        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) { Call(methodName, args); return default; }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
