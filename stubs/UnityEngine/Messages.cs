// Stand-in of the Unity engine: finds and calls script messages by name (private ones too), as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<string, MethodInfo> s_cache = new Dictionary<string, MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Find(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo found;
            if (s_cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        if (found == null || m.GetParameters().Length < found.GetParameters().Length) found = m;
                    }
                if (found != null) break;
            }
            s_cache[key] = found;
            return found;
        }

        internal static bool Has(object target, string name) { return Find(target.GetType(), name) != null; }

        /// <summary>Calls the method named so on the target; returns its result (null when there is none or it failed).</summary>
        internal static object Invoke(object target, string name, object arg, bool hasArg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            return Call(target, m, arg, hasArg);
        }

        internal static object Call(object target, MethodInfo m, object arg, bool hasArg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { hasArg || !ps[0].ParameterType.IsValueType ? arg : Activator.CreateInstance(ps[0].ParameterType) };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static bool Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool any = false;
            if (go.activeInHierarchy)
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour) || Object.IsNull(c)) continue;
                    MethodInfo m = Find(c.GetType(), name);
                    if (m == null) continue;
                    any = true;
                    Call(c, m, arg, hasArg);
                }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
            return any;
        }

    }
}
