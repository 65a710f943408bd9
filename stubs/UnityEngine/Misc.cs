// Stand-in for UnityEngine's Debug, Application, Screen, Camera, PlayerPrefs and Animator (Unity is not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Fixed at false, unlike Unity, where this is true in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("WARNING: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("ERROR: " + message);
        public static void LogException(Exception e) => LogError(e.ToString().Replace(Environment.NewLine, " "));
    }

    public enum ThreadPriority { BelowNormal = 1, High = 4 }

    public static class Application
    {
        static string data = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        /// <summary>
        /// Fixed at false, unlike Unity, where this is true in the editor.
        /// </summary>
        public static bool isEditor => false;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath { get => data; set { data = value; PlayerPrefs.cache = null; } }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>What the host reports; 0 where the density is unknown, as Unity answers then.</summary>
        public static float dpi { get; set; } = 96;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Clear() { SetResolution(1920, 1080, true); dpi = 96; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => EngineHost.comps.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> cache;
        static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, int> D => cache ??= System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => int.Parse(p[^1], CultureInfo.InvariantCulture))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Writes the file on every set, unlike Unity, which keeps changes in memory until Save or
        /// quit.
        /// </summary>
        public static void SetInt(string key, int value) { D[key] = value; Save(); }
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) { D.Remove(key); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, D.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + kv.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }

    public class Animator : Behaviour
    {
        class Clip { public float length; public (float time, string method)[] events; }
        readonly Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
        Clip clip;
        float t;
        int next;

        /// <summary>Host side: a placeholder clip for a state, with animation events that call methods of this object by name.</summary>
        public void AddClip(string state, float length, params (float time, string method)[] events) =>
            clips[state] = new Clip { length = length, events = events.OrderBy(e => e.time).ToArray() };

        public void Play(string stateName)
        {
            if (!clips.TryGetValue(stateName, out clip)) { Debug.LogWarning("Animator.Play: state '" + stateName + "' not found on " + name); return; }
            t = 0;
            next = 0;
        }

        internal static void Tick()
        {
            foreach (var a in EngineHost.comps.OfType<Animator>().Where(a => a.clip != null && a.isActiveAndEnabled).ToArray())
            {
                a.t = Mathf.Min(a.t + Time.deltaTime, a.clip.length);
                for (var c = a.clip; a.clip == c && a.next < c.events.Length && c.events[a.next].time <= a.t; ) a.SendMessage(c.events[a.next++].method);
            }
        }
    }
}
