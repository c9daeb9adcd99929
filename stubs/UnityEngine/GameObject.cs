// Stand-in of the Unity engine: GameObject, a named node holding components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_inScene;
        internal bool m_keep;
        int m_layer;
        string m_tag = "Untagged";

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_inScene = inScene;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (inScene) Engine.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept as the layer in this stub, unlike Unity, which accepts only 0 to 31 and
        /// logs an error otherwise.
        /// </summary>
        public int layer { get { return m_layer; } set { m_layer = value; } }
        public string tag { get { return m_tag; } set { m_tag = value; } }
        /// <summary>
        /// Tags are plain strings here, so any tag is accepted and compared, unlike Unity, which
        /// reports an error for a tag not defined in the project.
        /// </summary>
        public bool CompareTag(string t) { return m_tag == t; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_inScene || m_destroyed || !m_activeSelf) return false;
                Transform p = m_transform.m_parent;
                return p == null || p.m_gameObject.activeInHierarchy;
            }
        }
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.ActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            // As Unity builds a script, its serialized strings are empty, not null.
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType == typeof(string) && Cloner.IsSerialized(f) && f.GetValue(c) == null) f.SetValue(c, "");
            m_components.Add(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !IsNull(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> l = new List<T>();
            foreach (Component c in m_components) if (c is T && !IsNull(c)) l.Add((T)(object)c);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() { return m_transform.InChildren<T>(false); }
        public T[] GetComponentsInChildren<T>() { return m_transform.AllInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_transform.AllInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_transform.InParent<T>(); }

        public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string first = path.Substring(0, i);
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.m_transform.m_parent == null && go.name == first && go.activeInHierarchy)
                    {
                        Transform t = go.m_transform.Find(path.Substring(i + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (GameObject go in Engine.SceneObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
