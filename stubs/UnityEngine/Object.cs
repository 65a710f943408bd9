// Stand-in for UnityEngine's object model: Object, GameObject, components, transforms (Unity is not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Dead;
        string objName;
        public virtual string name { get => objName; set => objName = value; }

        static bool Null(Object o) => (object)o == null || o.m_Dead;
        public static bool operator ==(Object a, Object b) => Null(a) ? Null(b) : !Null(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && m_Dead);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object o) => EngineHost.Destroy(o);
        public static void DestroyImmediate(Object o) => EngineHost.DestroyNow(o);
        public static void DontDestroyOnLoad(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.gameObject;
            if (g == null) return;
            var t = g.transform;
            while (t.parent != null) t = t.parent;
            // Moves the whole root hierarchy, unlike Unity, which warns and does nothing when
            // given a child object.
            t.gameObject.sd = SceneManager.ddol;
        }
        static IEnumerable<Component> Live() => EngineHost.comps.Where(c => !c.m_Dead && c.m_GO.activeInHierarchy);
        public static T FindObjectOfType<T>() where T : Object => Live().OfType<T>().FirstOrDefault();
        public static Object FindObjectOfType(Type t) => Live().FirstOrDefault(t.IsInstanceOfType);
        public static T[] FindObjectsOfType<T>() where T : Object => Live().OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal SceneData sd;
        bool active = true;
        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when a tag that is not defined is
        /// assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            sd = EngineHost.building ?? SceneManager.Active;
            EngineHost.objects.Add(this);
            comps.Add(tr = new Transform { m_GO = this });
        }

        public Transform transform => tr;
        public Scene scene => new Scene(Root.sd);
        internal GameObject Root => tr.parent == null ? this : tr.parent.gameObject.Root;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !m_Dead && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (tr is RectTransform || type == typeof(Transform)) return tr;
                var r = new RectTransform { m_GO = this, local = tr.local, par = tr.par, kids = tr.kids };
                if (tr.par != null) tr.par.kids[tr.par.kids.IndexOf(tr)] = r;
                foreach (var k in r.kids) k.par = r;
                comps[0] = tr = r;
                return r;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GO = this;
            comps.Add(c);
            EngineHost.comps.Add(c);
            if (c is MonoBehaviour b) EngineHost.Wake(b);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
        public bool TryGetComponent<T>(out T c) => (c = GetComponent<T>()) != null;
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool inactive)
        {
            if (!inactive && !activeInHierarchy) return;
            list.AddRange(comps.OfType<T>());
            foreach (var k in tr.kids) k.gameObject.Collect(list, inactive);
        }

        public void SendMessage(string method)
        {
            bool any = false;
            foreach (var b in comps.OfType<MonoBehaviour>().ToArray())
                if (!b.m_Dead && EngineHost.Method(b.GetType(), method) != null) { any = true; EngineHost.Call(b, method); }
            if (!any) Debug.LogError("SendMessage " + method + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject m_GO;
        public GameObject gameObject => m_GO;
        public Transform transform => m_GO.tr;
        public string tag { get => m_GO.tag; set => m_GO.tag = value; }
        public override string name { get => m_GO.name; set => m_GO.name = value; }
        public bool CompareTag(string t) => m_GO.CompareTag(t);
        public T GetComponent<T>() => m_GO.GetComponent<T>();
        public bool TryGetComponent<T>(out T c) => m_GO.TryGetComponent(out c);
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GO.GetComponentInChildren<T>(includeInactive);
        public void SendMessage(string method) => m_GO.SendMessage(method);
    }

    public class Transform : Component
    {
        internal Vector3 local;
        internal Transform par;
        internal List<Transform> kids = new List<Transform>();
        /// <summary>
        /// Offsets are simply added, with no parent rotation or scale, unlike Unity's world
        /// position.
        /// </summary>
        public Vector3 position { get => par == null ? local : par.position + local; set => local = par == null ? value : value - par.position; }
        public Transform parent { get => par; set => SetParent(value); }

        public void SetParent(Transform p)
        {
            if (p == par) return;
            bool was = m_GO.activeInHierarchy;
            var world = position;
            m_GO.sd = m_GO.Root.sd;
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
            position = world;
            EngineHost.ActiveChanged(m_GO, was);
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var n in path.Split('/')) if ((t = t?.kids.FirstOrDefault(k => k.name == n)) == null) return null;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition { get => local; set => local = new Vector3(value.x, value.y, local.z); }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour b) { if (value) EngineHost.Wake(b); else EngineHost.Disable(b); }
            }
        }
        public bool isActiveAndEnabled => on && !m_Dead && m_GO.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Live, m_Started;
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => EngineHost.StartRoutine(this, routine);
        public void StopCoroutine(Coroutine c) => EngineHost.StopRoutine(c);
        public void StopAllCoroutines() => EngineHost.StopRoutines(this);
        public void Invoke(string method, float time) => EngineHost.timers.Add(new EngineHost.Timer { o = this, method = method, due = Time.time + time });
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type t)
        {
            var o = (ScriptableObject)Activator.CreateInstance(t, true);
            o.name = "";
            EngineHost.Call(o, "Awake");
            EngineHost.Call(o, "OnEnable");
            return o;
        }
    }

    public class Sprite : Object { }
    public class Renderer : Component { public bool enabled = true; }
    public class SpriteRenderer : Renderer { }
    public class CanvasGroup : Behaviour { public float alpha = 1; public bool blocksRaycasts = true; }
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Stays true after Play, unlike Unity, which clears isPlaying once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type t0) { m_Type0 = t0; }
    }
}
