// Stand-in of the Unity engine: makes assets from the stand-in's files: prefabs from their root class, ScriptableObjects
// from their JSON, text assets from text, and blank placeholders for art and sound (internal).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class Assets
    {
        static readonly string[] TextExtensions = { ".txt", ".text", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };

        internal static Object Load(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            Object o;
            if (ext == ".prefab")
            {
                string[] lines = File.ReadAllLines(file);
                Type root = lines.Length == 0 ? null : Types.Find(lines[0].Trim());
                if (root == null || !typeof(Component).IsAssignableFrom(root))
                {
                    Debug.LogError("Prefab " + file + " names no component class.");
                    return null;
                }
                GameObject go = MakePrefab(name, root);
                // Optional further lines "tag: X" and "layer: N" give what the editor would have set on the root object.
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] kv = lines[i].Split(new[] { ':' }, 2);
                    if (kv.Length < 2) continue;
                    string key = kv[0].Trim(), val = kv[1].Trim();
                    int layer;
                    if (key == "tag") go.tag = val;
                    else if (key == "layer" && int.TryParse(val, out layer)) go.layer = layer;
                }
                o = type.IsAssignableFrom(typeof(GameObject)) ? (Object)go : typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            else if (ext == ".asset")
            {
                string all = File.ReadAllText(file);
                int nl = all.IndexOf('\n');
                string cls = (nl < 0 ? all : all.Substring(0, nl)).Trim();
                Type t = Types.Find(cls);
                if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t))
                {
                    Debug.LogError("Asset " + file + " names no ScriptableObject class.");
                    return null;
                }
                ScriptableObject so = ScriptableObject.CreateInstance(t);
                if (nl >= 0) JsonUtility.FromJsonOverwrite(all.Substring(nl + 1), so, Placeholder);
                o = so;
            }
            else if (Array.IndexOf(TextExtensions, ext) >= 0 && !typeof(Texture).IsAssignableFrom(type) && type != typeof(Sprite))
                o = new TextAsset(File.ReadAllBytes(file));
            else
            {
                Type t = type;
                if (t == typeof(Object))
                    t = ext == ".png" || ext == ".jpg" || ext == ".tga" || ext == ".psd" ? typeof(Texture2D)
                      : ext == ".mat" ? typeof(Material)
                      : ext == ".ogg" || ext == ".wav" || ext == ".mp3" ? typeof(AudioClip)
                      : ext == ".ttf" || ext == ".otf" || ext == ".fontsettings" ? typeof(Font)
                      : ext == ".shader" ? typeof(Shader)
                      : null;
                o = t == null ? null : Placeholder(t, name);
                Texture2D tex = o as Texture2D;
                if (tex != null && new FileInfo(file).Length > 0) tex.LoadImage(File.ReadAllBytes(file));
            }
            if (o != null) o.name = name;
            return o;
        }

        /// <summary>A blank engine object of the asked type (art, sound, ...), named so.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            Object o;
            if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2);
            else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type == typeof(AudioClip) || type == typeof(Font) || type == typeof(Mesh) || type == typeof(Shader)) o = (Object)Activator.CreateInstance(type, true);
            else return null;
            o.name = name;
            return o;
        }

        // ---- prefabs ----
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>A prefab (outside the scene) with the root component, and for each serialized field of a Component or
        /// GameObject type a child named after the field holding that component, recursively (each class once on a path).</summary>
        internal static GameObject MakePrefab(string name, Type rootType)
        {
            GameObject go = new GameObject(name, false);
            Component c = go.AddComponent(rootType);
            Fill(c, new List<Type> { rootType });
            return go;
        }

        static void Fill(object target, List<Type> path)
        {
            Component owner = target as Component;
            for (Type t = target.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!Cloner.IsSerialized(f)) continue;
                    Type ft = f.FieldType;
                    object cur = f.GetValue(target);
                    if (ft == typeof(string)) { if (cur == null) f.SetValue(target, ""); }
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        if (owner == null || ft.IsAbstract || path.Contains(ft)) continue;
                        GameObject child = new GameObject(f.Name, false);
                        child.transform.SetParent(owner.transform, false);
                        if (ft == typeof(GameObject)) { f.SetValue(target, child); continue; }
                        Component cc = ft == typeof(Transform) ? child.transform : child.AddComponent(ft);
                        f.SetValue(target, cc);
                        if (cc is Transform) continue;
                        path.Add(ft);
                        Fill(cc, path);
                        path.RemoveAt(path.Count - 1);
                    }
                    else if (typeof(Object).IsAssignableFrom(ft)) { if (cur == null) f.SetValue(target, Placeholder(ft, f.Name)); }
                    else if (!ft.IsValueType && !ft.IsPrimitive && cur == null && Cloner.IsSerializableType(ft) && !path.Contains(ft))
                    {
                        object v = Cloner.New(ft);
                        path.Add(ft);
                        FillPlain(v, path);
                        path.RemoveAt(path.Count - 1);
                        f.SetValue(target, v);
                    }
                }
        }

        // A serialized plain class inside a prefab: strings "", lists empty, nested classes made.
        static void FillPlain(object target, List<Type> path)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!Cloner.IsSerialized(f) || f.GetValue(f.IsStatic ? null : target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsValueType && !path.Contains(ft))
                    {
                        object v = Cloner.New(ft);
                        path.Add(ft);
                        FillPlain(v, path);
                        path.RemoveAt(path.Count - 1);
                        f.SetValue(target, v);
                    }
                }
        }
    }
}
