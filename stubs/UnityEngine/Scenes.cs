// Stand-in for UnityEngine.SceneManagement and Rendering.SplashScreen; scenes are host-registered builders (Unity is not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public readonly string name;
        public bool loaded;
        public SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal readonly SceneData d;
        internal Scene(SceneData d) { this.d = d; }
        public string name => d?.name;
        public bool isLoaded => d?.loaded ?? false;
        public bool IsValid() => d != null;
        public GameObject[] GetRootGameObjects() { var s = d; return EngineHost.objects.Where(g => g.transform.parent == null && g.sd == s).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.d == b.d;
        public static bool operator !=(Scene a, Scene b) => a.d != b.d;
        public override bool Equals(object o) => o is Scene s && s.d == d;
        public override int GetHashCode() => d?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        class SceneOp : AsyncOperation { public string name; public LoadSceneMode mode; public SceneData unload; public int frame; }

        internal static readonly SceneData ddol = new SceneData("DontDestroyOnLoad") { loaded = true };
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<SceneOp> pending = new List<SceneOp>();
        static SceneData active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static SceneData Active
        {
            get
            {
                if (active != null) return active;
                loaded.Add(active = new SceneData("Untitled") { loaded = true });
                return active;
            }
        }

        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static bool SetActiveScene(Scene s) { if (!s.isLoaded || s.d == ddol) return false; active = s.d; return true; }
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(name, mode);

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (EngineHost.Builder(name) == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return Queue(new SceneOp { name = name, mode = mode });
        }

        public static AsyncOperation UnloadSceneAsync(Scene s) => s.isLoaded && s.d != ddol ? Queue(new SceneOp { unload = s.d }) : null;

        static AsyncOperation Queue(SceneOp op)
        {
            op.frame = Time.frameCount;
            pending.Add(op);
            return op;
        }

        internal static void Process()
        {
            while (pending.Count > 0 && pending[0].frame < Time.frameCount)
            {
                var op = pending[0];
                if (!op.allowSceneActivation) { op.progress = 0.9f; return; }
                pending.RemoveAt(0);
                if (op.unload != null) Unload(op.unload);
                else Load(op.name, op.mode);
                op.Finish();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToArray()) Unload(s);
                Time.timeSinceLevelLoad = 0;
            }
            var sd = new SceneData(name);
            loaded.Add(sd);
            if (mode == LoadSceneMode.Single || active == null) active = sd;
            int first = EngineHost.objects.Count;
            EngineHost.building = sd;
            try { EngineHost.Builder(name)(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EngineHost.building = null; }
            sd.loaded = true;
            foreach (var g in EngineHost.objects.Skip(first).ToArray())
                if (g.activeInHierarchy)
                    foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) EngineHost.Wake(b);
            sceneLoaded?.Invoke(new Scene(sd), mode);
        }

        static void Unload(SceneData sd)
        {
            foreach (var g in new Scene(sd).GetRootGameObjects()) EngineHost.DestroyNow(g);
            loaded.Remove(sd);
            sd.loaded = false;
            if (active == sd) active = loaded.FirstOrDefault();
        }

        internal static void Clear()
        {
            loaded.Clear();
            pending.Clear();
            active = null;
        }
    }
}

namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        internal static float start = -1;
        /// <summary>
        /// The splash counts as finished one fixed second after Begin here, unlike Unity, where it
        /// lasts as long as the configured splash sequence.
        /// </summary>
        public static bool isFinished => start >= 0 && Time.unscaledTime - start >= 1;
        public static void Begin() => start = Time.unscaledTime;
        /// <summary>
        /// Draw has an empty body here, while Unity's Draw renders the splash screen.
        /// </summary>
        public static void Draw() { }
    }
}
