// Stand-in of the Unity engine: 2D colliders, ray and line casts computed against the BoxCollider2D and
// CircleCollider2D of active objects, and the collision/trigger messages sent where two colliders meet.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>Entry fraction t (0..1) of the segment a-b into this shape, with the world normal there; false if missed.</summary>
        internal virtual bool Cast(Vector2 a, Vector2 b, out float t, out Vector2 normal) { t = 0f; normal = Vector2.zero; return false; }
        internal virtual bool Contains(Vector2 p) { return false; }
        internal virtual void WorldBox(out Vector2 min, out Vector2 max) { min = max = (Vector2)transform.position; }

        public bool OverlapPoint(Vector2 point) { return Contains(point); }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 m_size = Vector2.one;
        public Vector2 size { get { return m_size; } set { m_size = value; } }

        internal override bool Contains(Vector2 p)
        {
            Vector3 l = transform.InverseTransformPoint(p);
            return Mathf.Abs(l.x - offset.x) <= m_size.x / 2f && Mathf.Abs(l.y - offset.y) <= m_size.y / 2f;
        }

        internal override bool Cast(Vector2 a, Vector2 b, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = Vector2.zero;
            Vector3 la = transform.InverseTransformPoint(a), lb = transform.InverseTransformPoint(b);
            Vector2 min = offset - m_size / 2f, max = offset + m_size / 2f;
            float t0 = 0f, t1 = 1f;
            Vector2 n = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float s = la[axis], d = lb[axis] - la[axis];
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (s < min[axis] || s > max[axis]) return false;
                    continue;
                }
                float u0 = (min[axis] - s) / d, u1 = (max[axis] - s) / d;
                Vector2 nn = axis == 0 ? new Vector2(-1f, 0f) : new Vector2(0f, -1f);
                if (u0 > u1) { float x = u0; u0 = u1; u1 = x; nn = -nn; }
                if (u0 > t0) { t0 = u0; n = nn; }
                if (u1 < t1) t1 = u1;
                if (t0 > t1) return false;
            }
            t = t0;
            normal = n == Vector2.zero ? Vector2.zero : ((Vector2)transform.TransformDirection(n)).normalized;
            return true;
        }

        internal override void WorldBox(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                Vector2 c = offset + new Vector2((i & 1) == 0 ? -m_size.x / 2f : m_size.x / 2f, (i & 2) == 0 ? -m_size.y / 2f : m_size.y / 2f);
                Vector2 w = transform.TransformPoint(c);
                min = Vector2.Min(min, w);
                max = Vector2.Max(max, w);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        float m_radius = 0.5f;
        public float radius { get { return m_radius; } set { m_radius = value; } }

        Vector2 Center { get { return transform.TransformPoint(offset); } }
        float WorldRadius { get { Vector3 s = transform.lossyScale; return m_radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

        internal override bool Contains(Vector2 p) { return (p - Center).sqrMagnitude <= WorldRadius * WorldRadius; }

        internal override bool Cast(Vector2 a, Vector2 b, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = Vector2.zero;
            Vector2 c = Center, d = b - a, f = a - c;
            float r = WorldRadius;
            if (f.sqrMagnitude <= r * r) return true;
            float A = Vector2.Dot(d, d), B = 2f * Vector2.Dot(f, d), C = f.sqrMagnitude - r * r;
            float disc = B * B - 4f * A * C;
            if (A < 1e-12f || disc < 0f) return false;
            float u = (-B - Mathf.Sqrt(disc)) / (2f * A);
            if (u < 0f || u > 1f) return false;
            t = u;
            normal = (a + d * u - c).normalized;
            return true;
        }

        internal override void WorldBox(out Vector2 min, out Vector2 max)
        {
            float r = WorldRadius;
            min = Center - new Vector2(r, r);
            max = Center + new Vector2(r, r);
        }
    }

    public struct RaycastHit2D
    {
        internal Collider2D m_collider;
        public Collider2D collider { get { return m_collider; } }
        public Transform transform { get { return m_collider != null ? m_collider.transform : null; } }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.m_collider != null; }
    }

    public class Collision2D
    {
        internal Collider2D m_collider, m_otherCollider;
        public Collider2D collider { get { return m_collider; } }
        public Collider2D otherCollider { get { return m_otherCollider; } }
        public GameObject gameObject { get { return m_collider.gameObject; } }
        public Transform transform { get { return m_collider.transform; } }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public static bool queriesStartInColliders { get; set; } = true;
        const float MaxDistance = 100000f;

        static List<Collider2D> ActiveColliders(int layerMask)
        {
            List<Collider2D> l = new List<Collider2D>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.m_components)
                    if (c is Collider2D && !c.m_destroyed && ((Collider2D)c).enabled) l.Add((Collider2D)c);
            }
            return l;
        }

        static List<RaycastHit2D> Cast(Vector2 a, Vector2 b, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            float len = (b - a).magnitude;
            foreach (Collider2D c in ActiveColliders(layerMask))
            {
                float t;
                Vector2 n;
                if (!c.Cast(a, b, out t, out n)) continue;
                if (t == 0f && !queriesStartInColliders && c.Contains(a)) continue;
                hits.Add(new RaycastHit2D { m_collider = c, point = a + (b - a) * t, normal = n, distance = t * len, fraction = t });
            }
            hits.Sort((x, y) => x.fraction.CompareTo(y.fraction));
            return hits;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }
        static List<RaycastHit2D> RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float d = Mathf.Min(distance, MaxDistance);
            List<RaycastHit2D> hits = Cast(origin, origin + direction.normalized * d, layerMask);
            return hits;
        }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return Linecast(start, end, DefaultRaycastLayers); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(start, end, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) { return LinecastAll(start, end, DefaultRaycastLayers); }
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask) { return Cast(start, end, layerMask).ToArray(); }

        // ---- contacts ----
        static readonly HashSet<long> s_touching = new HashSet<long>();
        const float Penetration = 0.001f;

        internal static void Reset() { s_touching.Clear(); }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
            Vector2 amin, amax, bmin, bmax;
            a.WorldBox(out amin, out amax);
            b.WorldBox(out bmin, out bmax);
            if (amax.x - bmin.x <= Penetration || bmax.x - amin.x <= Penetration || amax.y - bmin.y <= Penetration || bmax.y - amin.y <= Penetration) return false;
            if (ca == null && cb == null) return true;
            if (ca != null && cb != null)
            {
                Vector2 d = (amin + amax) / 2f - (bmin + bmax) / 2f;
                float r = (amax.x - amin.x) / 2f + (bmax.x - bmin.x) / 2f - Penetration;
                return d.sqrMagnitude < r * r;
            }
            Vector2 cmin = ca != null ? amin : bmin, cmax = ca != null ? amax : bmax, omin = ca != null ? bmin : amin, omax = ca != null ? bmax : amax;
            Vector2 centre = (cmin + cmax) / 2f;
            float rad = (cmax.x - cmin.x) / 2f - Penetration;
            Vector2 nearest = new Vector2(Mathf.Clamp(centre.x, omin.x, omax.x), Mathf.Clamp(centre.y, omin.y, omax.y));
            return (nearest - centre).sqrMagnitude < rad * rad;
        }

        /// <summary>Sends OnCollisionEnter2D / OnTriggerEnter2D to both objects of each pair that begins to overlap.</summary>
        internal static void Step()
        {
            List<Collider2D> all = ActiveColliders(AllLayers);
            HashSet<long> now = new HashSet<long>();
            List<Collider2D[]> began = new List<Collider2D[]>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (all[i].gameObject == all[j].gameObject || !Overlap(all[i], all[j])) continue;
                    long key = Key(all[i], all[j]);
                    now.Add(key);
                    if (!s_touching.Contains(key)) began.Add(new[] { all[i], all[j] });
                }
            s_touching.Clear();
            s_touching.UnionWith(now);
            foreach (Collider2D[] p in began)
            {
                if (p[0].isTrigger || p[1].isTrigger)
                {
                    Messages.Send(p[0].gameObject, "OnTriggerEnter2D", p[1], true, SendMessageOptions.DontRequireReceiver);
                    Messages.Send(p[1].gameObject, "OnTriggerEnter2D", p[0], true, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    Messages.Send(p[0].gameObject, "OnCollisionEnter2D", new Collision2D { m_collider = p[1], m_otherCollider = p[0] }, true, SendMessageOptions.DontRequireReceiver);
                    Messages.Send(p[1].gameObject, "OnCollisionEnter2D", new Collision2D { m_collider = p[0], m_otherCollider = p[1] }, true, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        static long Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }
    }

    /// <summary>3D colliders: here only NGUI's click areas, they keep size and enabled state.</summary>
    public class Collider : Component
    {
        bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_size = Vector3.one;
        public Vector3 center { get; set; }
        public Vector3 size { get { return m_size; } set { m_size = value; } }
    }
}
