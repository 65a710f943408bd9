// Stand-in for Unity's 2D physics: bodies, box and circle colliders, contacts and their messages (Unity is not available here).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        internal Vector2 v;
        internal float still;
        internal bool asleep;
        /// <summary>
        /// Nothing in this stub reads angularVelocity, so bodies never rotate, unlike Unity, which
        /// turns a body by it each step.
        /// </summary>
        public float angularVelocity;
        public bool simulated = true;
        public Vector2 velocity { get => v; set { v = value; WakeUp(); } }
        public void Sleep() { asleep = true; v = Vector2.zero; }
        public bool IsSleeping() => asleep;
        public void WakeUp() { asleep = false; still = 0; }
        internal bool Moving => simulated && !asleep && !m_Dead && m_GO.activeInHierarchy;
        internal void Move(Vector2 d) => transform.position += (Vector3)d;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 Center => (Vector2)transform.position + offset;
        internal Vector3 Center3 => new Vector3(Center.x, Center.y, transform.position.z);
        public abstract Bounds bounds { get; }
        public abstract bool OverlapPoint(Vector2 point);
        public bool IsTouching(Collider2D other) => other != null && isActiveAndEnabled && other.isActiveAndEnabled && Physics2D.Depth(this, other, out _) > -Physics2D.Skin;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody2D>() is Rigidbody2D r) return r;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box's size is used as is here, unlike Unity, where the transform's scale and
        /// rotation change the collider's bounds.
        /// </summary>
        public override Bounds bounds => new Bounds(Center3, size);
        public override bool OverlapPoint(Vector2 p) => Mathf.Abs(p.x - Center.x) <= size.x / 2 && Mathf.Abs(p.y - Center.y) <= size.y / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public override Bounds bounds => new Bounds(Center3, new Vector3(2 * radius, 2 * radius, 0));
        public override bool OverlapPoint(Vector2 p) => (p - Center).sqrMagnitude <= radius * radius;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        internal const float Skin = 0.02f, Step = 0.02f;
        internal static readonly Dictionary<(Collider2D a, Collider2D b), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();
        internal static float acc;

        /// <summary>Penetration depth of b into a along n (from a to b); negative is the gap between them.</summary>
        internal static float Depth(Collider2D a, Collider2D b, out Vector2 n)
        {
            Vector2 d = b.Center - a.Center;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float m = d.magnitude;
                n = m > 1e-6f ? d / m : Vector2.up;
                return ca.radius + cb.radius - m;
            }
            if (a is CircleCollider2D) { float r = Depth(b, a, out n); n = -n; return r; }
            var h = ((BoxCollider2D)a).size / 2;
            if (b is BoxCollider2D bb)
            {
                float ox = h.x + bb.size.x / 2 - Mathf.Abs(d.x), oy = h.y + bb.size.y / 2 - Mathf.Abs(d.y);
                n = ox < oy ? new Vector2(Mathf.Sign(d.x), 0) : new Vector2(0, Mathf.Sign(d.y));
                return Mathf.Min(ox, oy);
            }
            float rad = ((CircleCollider2D)b).radius;
            var q = new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y));
            if (Mathf.Abs(q.x) < h.x && Mathf.Abs(q.y) < h.y)
            {
                float px = h.x - Mathf.Abs(d.x), py = h.y - Mathf.Abs(d.y);
                n = px < py ? new Vector2(Mathf.Sign(d.x), 0) : new Vector2(0, Mathf.Sign(d.y));
                return rad + Mathf.Min(px, py);
            }
            var e = d - q;
            n = e.normalized;
            return rad - e.magnitude;
        }

        internal static void Simulate(float dt)
        {
            acc += dt;
            for (int i = 0; acc >= Step; i++) { acc -= Step; if (i < 8) StepOnce(Step); }
        }

        static void StepOnce(float h)
        {
            foreach (var b in EngineHost.comps.OfType<Rigidbody2D>().Where(b => b.Moving).ToArray())
            {
                // Gravity is a fixed -9.81 on y for every moving body here, unlike Unity, which
                // uses Physics2D.gravity times each body's gravityScale.
                b.v += new Vector2(0, -9.81f) * h;
                b.Move(b.v * h);
            }
            var cols = EngineHost.comps.OfType<Collider2D>().Where(c => c.isActiveAndEnabled).ToArray();
            var rbs = cols.Select(c => c.attachedRigidbody).ToArray();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            var sends = new List<(GameObject g, string msg, object arg)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = rbs[i], rb = rbs[j];
                    bool trig = a.isTrigger || b.isTrigger;
                    if (ra == null && rb == null && !trig || ra != null && ra == rb) continue;
                    float d = Depth(a, b, out var n);
                    if (d <= (trig ? 0 : -Skin)) continue;
                    now[(a, b)] = trig;
                    if (!trig && d > 0) Resolve(ra, rb, n, d);
                    if (contacts.ContainsKey((a, b))) continue;
                    if (trig) { sends.Add((a.gameObject, "OnTriggerEnter2D", b)); sends.Add((b.gameObject, "OnTriggerEnter2D", a)); continue; }
                    sends.Add((a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b }));
                    sends.Add((b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a }));
                }
            foreach (var p in contacts.Where(p => !now.ContainsKey(p.Key)))
            {
                var msg = p.Value ? "OnTriggerExit2D" : "OnCollisionExit2D";
                // Collision exits pass null here, unlike Unity, which hands OnCollisionExit2D a
                // Collision2D; trigger exits get the other collider as in Unity.
                sends.Add((p.Key.a.gameObject, msg, p.Value ? p.Key.b : null));
                sends.Add((p.Key.b.gameObject, msg, p.Value ? p.Key.a : null));
            }
            contacts.Clear();
            foreach (var p in now) contacts[p.Key] = p.Value;
            foreach (var b in EngineHost.comps.OfType<Rigidbody2D>().Where(b => b.Moving).ToArray())
                if (b.v.sqrMagnitude > 0.0025f) b.still = 0;
                else if ((b.still += h) >= 0.5f) b.Sleep();
            foreach (var (g, msg, arg) in sends)
                if (!g.m_Dead && g.activeInHierarchy)
                    foreach (var mb in g.comps.OfType<MonoBehaviour>().ToArray()) if (!mb.m_Dead) EngineHost.Call(mb, msg, arg);
        }

        static void Resolve(Rigidbody2D ra, Rigidbody2D rb, Vector2 n, float d)
        {
            // Each moving body counts as 1, so the push and the impulse are split evenly, unlike
            // Unity, where the bodies' masses set the shares.
            float wa = ra != null && ra.Moving ? 1 : 0, wb = rb != null && rb.Moving ? 1 : 0, w = wa + wb;
            if (w == 0) return;
            ra?.Move(-n * d * wa / w);
            rb?.Move(n * d * wb / w);
            var rel = (rb?.v ?? Vector2.zero) - (ra?.v ?? Vector2.zero);
            float vn = Vector2.Dot(rel, n);
            if (vn >= 0) return;
            float jn = -(vn < -1 ? 1.3f : 1) * vn / w;
            var t = rel - n * vn;
            float tm = t.magnitude;
            var p = n * jn - (tm > 1e-6f ? t / tm * Mathf.Min(tm / w, 0.4f * jn) : Vector2.zero);
            if (wa > 0) ra.v -= p;
            if (wb > 0) rb.v += p;
        }
    }
}
