// Stand-in of the Unity engine: Instantiate's deep copy of an object tree and of its scripts' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            if ((object)srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
            if ((object)srcRoot == null)
            {
                Object copy;
                if (original is Material) copy = new Material((Material)original);
                else
                {
                    copy = (Object)Activator.CreateInstance(original.GetType(), true);
                    Dictionary<object, object> m = new Dictionary<object, object>(new RefEq());
                    m[original] = copy;
                    CopyFields(original, copy, m);
                }
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    Messages.Invoke(copy, "Awake", null, false);
                    Messages.Invoke(copy, "OnEnable", null, false);
                }
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(new RefEq());
            GameObject root = CopyTree(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);

            Transform t = root.transform;
            Vector3 wp = srcRoot.transform.position;
            Quaternion wr = srcRoot.transform.rotation;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
                if (worldPositionStays) { t.position = wp; t.rotation = wr; }
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;

            if (parent == null || parent.gameObject.m_inScene)
            {
                Engine.PutInScene(root);
                Engine.ActivationChanged(root, root.activeInHierarchy);
            }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, false);
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.isStatic = src.isStatic;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_gameObject = go;
                if (c is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
                go.m_components.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in src.transform.m_children)
            {
                if (ch.m_destroyed) continue;
                GameObject cc = CopyTree(ch.gameObject, map);
                cc.transform.m_parent = go.transform;
                go.transform.m_children.Add(cc.transform);
            }
            return go;
        }

        static bool IsEngineInfrastructure(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);
        }

        /// <summary>Copies the fields Unity serializes (public or [SerializeField]); the engine's own holders copy all fields.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsEngineInfrastructure(t)) continue;
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!engineType && !IsSerialized(f)) continue;
                    object v = f.GetValue(src);
                    object c;
                    if (CopyValue(v, f.FieldType, map, 0, out c)) f.SetValue(dst, c);
                    else if (engineType) f.SetValue(dst, v);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            return t.IsSerializable || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        static bool CopyValue(object v, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            if (!IsSerializableType(type)) return false;
            // A null array, list or serializable class stays null in the clone here; Unity's
            // serializer does not keep null for these, so its clone gets an empty array, list or
            // instance.
            if (v == null || v is string || type.IsPrimitive || type.IsEnum || type.IsValueType) return true;
            if (v is Object)
            {
                object m;
                if (map.TryGetValue(v, out m)) result = m;
                return true;
            }
            if (depth > 10) { result = null; return true; }
            if (type.IsArray)
            {
                Array a = (Array)v;
                Type et = type.GetElementType();
                Array n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e;
                    CopyValue(a.GetValue(i), et, map, depth + 1, out e);
                    n.SetValue(e, i);
                }
                result = n;
                return true;
            }
            if (v is IList)
            {
                Type et = type.GetGenericArguments()[0];
                IList n = (IList)Activator.CreateInstance(type);
                foreach (object x in (IList)v)
                {
                    object e;
                    CopyValue(x, et, map, depth + 1, out e);
                    n.Add(e);
                }
                result = n;
                return true;
            }
            object o = New(v.GetType());
            for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!IsSerialized(f)) continue;
                    object c;
                    if (CopyValue(f.GetValue(v), f.FieldType, map, depth + 1, out c)) f.SetValue(o, c);
                }
            result = o;
            return true;
        }

        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
