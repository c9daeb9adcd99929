// Stand-in of the Unity engine: ScriptableObject.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Invoke(so, "Awake", null, false);
            Messages.Invoke(so, "OnEnable", null, false);
            return so;
        }
    }
}
