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

        /// <summary>Entry fraction t (0..1) of the segment a-b into this shape; false if missed.</summary>
        internal virtual bool Cast(Vector2 a, Vector2 b, out float t) { t = 0f; return false; }
        internal virtual bool Contains(Vector2 p) { return false; }
        internal virtual void WorldBox(out Vector2 min, out Vector2 max) { min = max = transform.position; }

        public bool OverlapPoint(Vector2 point) { return Contains(point); }
    }

    public class BoxCollider2D : Collider2D
    {
        /// <summary>
        /// The box always stays one unit square in local space, as nothing in this stub sets it,
        /// unlike Unity's BoxCollider2D, whose size can be set.
        /// </summary>
        Vector2 m_size = Vector2.one;

        internal override bool Contains(Vector2 p)
        {
            Vector3 l = transform.InverseTransformPoint(p);
            return Mathf.Abs(l.x - offset.x) <= m_size.x / 2f && Mathf.Abs(l.y - offset.y) <= m_size.y / 2f;
        }

        internal override bool Cast(Vector2 a, Vector2 b, out float t)
        {
            t = 0f;
            Vector3 la = transform.InverseTransformPoint(a), lb = transform.InverseTransformPoint(b);
            Vector2 min = offset - m_size / 2f, max = offset + m_size / 2f;
            float t0 = 0f, t1 = 1f;
            for (int axis = 0; axis < 2; axis++)
            {
                float s = la[axis], d = lb[axis] - la[axis];
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (s < min[axis] || s > max[axis]) return false;
                    continue;
                }
                float u0 = (min[axis] - s) / d, u1 = (max[axis] - s) / d;
                if (u0 > u1) { float x = u0; u0 = u1; u1 = x; }
                if (u0 > t0) t0 = u0;
                if (u1 < t1) t1 = u1;
                if (t0 > t1) return false;
            }
            t = t0;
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
        /// <summary>
        /// The radius always stays 0.5 in local space, as nothing in this stub sets it, unlike
        /// Unity's CircleCollider2D, whose radius can be set.
        /// </summary>
        float m_radius = 0.5f;

        Vector2 Center { get { return transform.TransformPoint(offset); } }
        float WorldRadius { get { Vector3 s = transform.lossyScale; return m_radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

        internal override bool Contains(Vector2 p) { return (p - Center).sqrMagnitude <= WorldRadius * WorldRadius; }

        internal override bool Cast(Vector2 a, Vector2 b, out float t)
        {
            t = 0f;
            Vector2 c = Center, d = b - a, f = a - c;
            float r = WorldRadius;
            if (f.sqrMagnitude <= r * r) return true;
            float A = Vector2.Dot(d, d), B = 2f * Vector2.Dot(f, d), C = f.sqrMagnitude - r * r;
            float disc = B * B - 4f * A * C;
            if (A < 1e-12f || disc < 0f) return false;
            float u = (-B - Mathf.Sqrt(disc)) / (2f * A);
            if (u < 0f || u > 1f) return false;
            t = u;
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
        internal float m_fraction;
    }

    public class Collision2D
    {
        internal Collider2D m_collider;
        public Transform transform { get { return m_collider.transform; } }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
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
            foreach (Collider2D c in ActiveColliders(layerMask))
            {
                float t;
                if (c.Cast(a, b, out t)) hits.Add(new RaycastHit2D { m_collider = c, m_fraction = t });
            }
            hits.Sort((x, y) => x.m_fraction.CompareTo(y.m_fraction));
            return hits;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // The cast length is capped at 100000, so an infinite distance still misses colliders
            // farther away, whereas Unity casts along the whole given distance.
            List<RaycastHit2D> hits = Cast(origin, origin + direction.normalized * Mathf.Min(distance, MaxDistance), layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(start, end, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) { return Cast(start, end, DefaultRaycastLayers).ToArray(); }

        // ---- contacts ----
        static readonly HashSet<long> s_touching = new HashSet<long>();
        const float Penetration = 0.001f;

        internal static void Reset() { s_touching.Clear(); }

        static bool Overlap(Collider2D a, Vector2 amin, Vector2 amax, Collider2D b, Vector2 bmin, Vector2 bmax)
        {
            if (amax.x - bmin.x <= Penetration || bmax.x - amin.x <= Penetration || amax.y - bmin.y <= Penetration || bmax.y - amin.y <= Penetration) return false;
            bool ca = a is CircleCollider2D, cb = b is CircleCollider2D;
            // A box is tested here by its world-aligned bounds from WorldBox, so a rotated box
            // reaches out to the corners of those bounds, whereas Unity tests the box's true
            // rotated shape.
            if (!ca && !cb) return true;
            if (ca && cb)
            {
                Vector2 d = (amin + amax) / 2f - (bmin + bmax) / 2f;
                float r = (amax.x - amin.x) / 2f + (bmax.x - bmin.x) / 2f - Penetration;
                return d.sqrMagnitude < r * r;
            }
            Vector2 cmin = ca ? amin : bmin, cmax = ca ? amax : bmax, omin = ca ? bmin : amin, omax = ca ? bmax : amax;
            Vector2 centre = (cmin + cmax) / 2f;
            float rad = (cmax.x - cmin.x) / 2f - Penetration;
            Vector2 nearest = new Vector2(Mathf.Clamp(centre.x, omin.x, omax.x), Mathf.Clamp(centre.y, omin.y, omax.y));
            return (nearest - centre).sqrMagnitude < rad * rad;
        }

        /// <summary>Where a collider whose object has a script with OnCollisionEnter2D or OnTriggerEnter2D begins to overlap
        /// another collider, that object gets the message (the trigger one when either collider is a trigger).</summary>
        internal static void Step()
        {
            // Only enter messages are sent and no Rigidbody2D is needed, unlike Unity, which also
            // sends stay and exit messages and sends contact messages only when at least one of
            // the two colliders has a Rigidbody2D.
            List<Collider2D> all = ActiveColliders(AllLayers);
            int n = all.Count;
            Vector2[] min = new Vector2[n], max = new Vector2[n];
            for (int i = 0; i < n; i++) all[i].WorldBox(out min[i], out max[i]);
            HashSet<long> now = new HashSet<long>();
            List<Collider2D[]> began = new List<Collider2D[]>();
            for (int i = 0; i < n; i++)
            {
                if (!Receives(all[i].gameObject)) continue;
                for (int j = 0; j < n; j++)
                {
                    if (all[i].gameObject == all[j].gameObject || !Overlap(all[i], min[i], max[i], all[j], min[j], max[j])) continue;
                    long key = ((long)all[i].GetInstanceID() << 32) | (uint)all[j].GetInstanceID();
                    now.Add(key);
                    if (!s_touching.Contains(key)) began.Add(new[] { all[i], all[j] });
                }
            }
            s_touching.Clear();
            s_touching.UnionWith(now);
            foreach (Collider2D[] p in began)
            {
                if (p[0].m_destroyed || p[1].m_destroyed) continue;
                if (p[0].isTrigger || p[1].isTrigger)
                    Messages.Send(p[0].gameObject, "OnTriggerEnter2D", p[1], true, SendMessageOptions.DontRequireReceiver);
                else
                    Messages.Send(p[0].gameObject, "OnCollisionEnter2D", new Collision2D { m_collider = p[1] }, true, SendMessageOptions.DontRequireReceiver);
            }
        }

        static bool Receives(GameObject go)
        {
            foreach (Component c in go.m_components)
                if (c is MonoBehaviour && (Messages.Has(c, "OnCollisionEnter2D") || Messages.Has(c, "OnTriggerEnter2D"))) return true;
            return false;
        }
    }

    /// <summary>3D colliders: here only NGUI's click areas, they keep size and enabled state.</summary>
    public class Collider : Component
    {
        bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_size = Vector3.one;
        public Vector3 center { get; set; }
        public Vector3 size { get { return m_size; } set { m_size = value; } }
    }
}
