// Stand-in for Unity's PlayerPrefs, Application, WWW.EscapeURL and RemoteSettings (UnityEngine): in memory, no device or network; not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        internal static void ResetState() => values.Clear();
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, tvOS, WindowsPlayer, LinuxPlayer, WebGLPlayer, OSXEditor, WindowsEditor, LinuxEditor }

    public static class Application
    {
        public const string DefaultIdentifier = "com.example.game";
        /// <summary>
        /// Both can be set here, while Unity's Application.platform and Application.identifier
        /// cannot be set from scripts.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string identifier { get; set; } = DefaultIdentifier;
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.WriteLine("[Application] OpenURL " + url);
        }

        internal static void ResetState()
        {
            platform = RuntimePlatform.Android;
            identifier = DefaultIdentifier;
            OpenedURLs.Clear();
        }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool GetBool(string key, bool defaultValue = false) => values.TryGetValue(key, out object v) && v is bool b ? b : defaultValue;

        // Host side: store new remote values, then raise Updated as a fetch would.
        public static void HostUpdate(IDictionary<string, object> newValues)
        {
            if (newValues != null) foreach (var kv in newValues) values[kv.Key] = kv.Value;
            Updated?.Invoke();
        }

        internal static void ResetState() { values.Clear(); Updated = null; }
    }
}
