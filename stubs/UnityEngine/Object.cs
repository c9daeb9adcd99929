// Stand-in of the Unity engine: UnityEngine.Object, the base of everything the engine holds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId = 1;
        internal bool m_destroyed;
        readonly int m_id = s_nextId++;
        string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public int GetInstanceID() { return m_id; }

        internal static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && IsNull(this)); }
        public override int GetHashCode() { return m_id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, true, position, rotation); }

        /// <summary>Destroyed at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).gameObject;
            // DontDestroyOnLoad on a child object marks the root of its hierarchy to be kept, so
            // the whole tree survives, whereas Unity keeps only root objects and just logs a
            // warning for a child.
            if ((object)go != null) go.transform.root.gameObject.m_keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            return all.Length > 0 ? (T)all[0] : null;
        }
        /// <summary>The components (or objects) of the type on active objects, across the scene and what is kept.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] res = new T[all.Length];
            for (int i = 0; i < all.Length; i++) res[i] = (T)all[i];
            return res;
        }
        static Object[] FindObjectsOfType(Type type)
        {
            List<Object> res = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                // When the type asked for is Object itself, this matches each GameObject and skips
                // its components, whereas Unity's FindObjectsOfType returns the components as
                // well.
                if (type.IsAssignableFrom(typeof(GameObject))) { res.Add(go); continue; }
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c) && !IsNull(c)) res.Add(c);
            }
            return res.ToArray();
        }
    }
}
