// Stand-in of the Unity engine: Physics ray casts against the enabled BoxColliders of active objects
// (the 3D colliders here are NGUI's click areas).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            // Distances are capped at 100000, so a longer or infinite maxDistance still misses
            // anything farther away, whereas Unity checks along the whole given distance.
            float best = Mathf.Min(maxDistance, 100000f);
            bool any = false;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.m_components)
                {
                    BoxCollider box = c as BoxCollider;
                    float d;
                    if (box == null || box.m_destroyed || !box.enabled || !Hit(box, ray, best, out d)) continue;
                    best = d;
                    any = true;
                    hitInfo = new RaycastHit { collider = box };
                }
            }
            return any;
        }

        // Slab test in the box's own space; d is the distance along the ray to where it enters the box.
        static bool Hit(BoxCollider box, Ray ray, float maxDistance, out float d)
        {
            d = 0f;
            Transform t = box.transform;
            Vector3 a = t.InverseTransformPoint(ray.origin), b = t.InverseTransformPoint(ray.GetPoint(maxDistance));
            Vector3 min = box.center - box.size * 0.5f, max = box.center + box.size * 0.5f;
            float t0 = 0f, t1 = 1f;
            for (int axis = 0; axis < 3; axis++)
            {
                float s = a[axis], dir = b[axis] - a[axis];
                if (Mathf.Abs(dir) < 1e-9f)
                {
                    if (s < min[axis] || s > max[axis]) return false;
                    continue;
                }
                float u0 = (min[axis] - s) / dir, u1 = (max[axis] - s) / dir;
                if (u0 > u1) { float x = u0; u0 = u1; u1 = x; }
                if (u0 > t0) t0 = u0;
                if (u1 < t1) t1 = u1;
                if (t0 > t1) return false;
            }
            // A ray that starts inside the box enters at fraction 0 and so hits it at distance 0,
            // while Unity's Physics.Raycast does not report colliders that contain the ray's
            // origin.
            d = t0 * maxDistance;
            return true;
        }
    }
}
