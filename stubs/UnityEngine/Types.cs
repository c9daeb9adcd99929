// Stand-in of the Unity engine: finds script classes by name in the loaded assemblies (internal).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Types
    {
        static readonly Dictionary<string, Type> s_cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            Type t;
            if (s_cache.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type x in types)
                    if (x != null && (x.FullName == name || x.Name == name) && typeof(Object).IsAssignableFrom(x)) { t = x; break; }
                if (t != null) break;
            }
            if (t != null) s_cache[name] = t;
            return t;
        }
    }
}
