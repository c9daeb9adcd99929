// Stand-in of the Unity engine: the scene's object registry and the lifetime of scripts (internal).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_destroyQueue = new List<Object>();

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static List<GameObject> SceneObjects() { return s_objects.FindAll(g => !g.m_destroyed); }

        internal static void PutInScene(GameObject go)
        {
            if (!go.m_inScene)
            {
                go.m_inScene = true;
                Register(go);
            }
            foreach (Transform ch in go.transform.m_children) PutInScene(ch.gameObject);
        }

        static void ForTree(GameObject go, Action<GameObject> f)
        {
            f(go);
            foreach (Transform ch in go.transform.m_children.ToArray()) ForTree(ch.gameObject, f);
        }

        /// <summary>Awake (and OnEnable when enabled) of a script whose object is active.</summary>
        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_awoken || mb.m_destroyed) return;
            mb.m_awoken = true;
            s_behaviours.Add(mb);
            Messages.Invoke(mb, "Awake", null, false);
            if (mb.m_enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) CallOnEnable(mb);
        }

        static void CallOnEnable(MonoBehaviour mb)
        {
            if (mb.m_onEnabledCalled) return;
            mb.m_onEnabledCalled = true;
            Messages.Invoke(mb, "OnEnable", null, false);
        }

        static void CallOnDisable(MonoBehaviour mb)
        {
            if (!mb.m_onEnabledCalled) return;
            mb.m_onEnabledCalled = false;
            Messages.Invoke(mb, "OnDisable", null, false);
        }

        internal static void ActivationChanged(GameObject root, bool active)
        {
            if (!root.m_inScene) return;
            if (active)
            {
                List<MonoBehaviour> list = new List<MonoBehaviour>();
                ForTree(root, g => { if (g.activeInHierarchy) foreach (Component c in g.m_components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c); });
                foreach (MonoBehaviour mb in list)
                {
                    if (mb.m_destroyed || !mb.gameObject.activeInHierarchy) continue;
                    if (!mb.m_awoken) Awaken(mb);
                    else if (mb.m_enabled) CallOnEnable(mb);
                }
            }
            else
            {
                ForTree(root, g =>
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb == null || mb.m_destroyed) continue;
                        CallOnDisable(mb);
                        Coroutines.StopAll(mb);
                    }
                });
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null) return;
            if (!mb.m_awoken) { Awaken(mb); return; }
            if (enabled) CallOnEnable(mb); else CallOnDisable(mb);
        }

        internal static void QueueDestroy(Object o) { if (!s_destroyQueue.Contains(o)) s_destroyQueue.Add(o); }

        internal static void ProcessDestroyQueue()
        {
            Object[] queued = s_destroyQueue.ToArray();
            s_destroyQueue.Clear();
            foreach (Object o in queued) if (!o.m_destroyed) DestroyNow(o);
        }

        internal static void DestroyNow(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null) { DestroyGameObject(go, true); return; }
            Component c = o as Component;
            // Destroying a Transform destroys its whole game object in this stub, unlike Unity,
            // which refuses and logs an error asking for the game object to be destroyed instead.
            if (c is Transform) { DestroyGameObject(c.gameObject, true); return; }
            if (c != null)
            {
                DestroyComponent(c);
                c.m_gameObject.m_components.Remove(c);
                return;
            }
            if (o is ScriptableObject)
            {
                Messages.Invoke(o, "OnDisable", null, false);
                Messages.Invoke(o, "OnDestroy", null, false);
            }
            o.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_awoken)
            {
                CallOnDisable(mb);
                Messages.Invoke(mb, "OnDestroy", null, false);
            }
            c.m_destroyed = true;
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                s_behaviours.Remove(mb);
            }
        }

        static void DestroyGameObject(GameObject go, bool detach)
        {
            if (go.m_destroyed) return;
            if (detach && go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
            foreach (Component c in go.m_components.ToArray())
                if (!(c is Transform) && !c.m_destroyed) DestroyComponent(c);
            foreach (Transform ch in go.transform.m_children.ToArray()) DestroyGameObject(ch.gameObject, false);
            go.transform.m_destroyed = true;
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        /// <summary>Destroys every scene object not kept with DontDestroyOnLoad (a scene load).</summary>
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in SceneObjects())
                if (go.transform.m_parent == null && !go.m_keep) DestroyGameObject(go, true);
        }

        internal static void SendToAll(string message, object arg, bool hasArg)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.gameObject.activeInHierarchy) Messages.Invoke(mb, message, arg, hasArg);
        }

        internal static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_started || mb.m_destroyed || !mb.m_enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.m_started = true;
                    again = true;
                    object r = Messages.Invoke(mb, "Start", null, false);
                    if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
                }
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_started || mb.m_destroyed || !mb.m_enabled || !mb.gameObject.activeInHierarchy) continue;
                Messages.Invoke(mb, name, null, false);
            }
        }

        internal static void Reset()
        {
            // What an OnDestroy makes meanwhile (a singleton asked for again) goes too.
            for (int round = 0; round < 4; round++)
                foreach (GameObject go in SceneObjects())
                    if (go.transform.m_parent == null) DestroyGameObject(go, true);
            s_objects.Clear();
            s_behaviours.Clear();
            s_destroyQueue.Clear();
        }
    }
}
