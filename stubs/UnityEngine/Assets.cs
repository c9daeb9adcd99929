// Stand-in of the Unity engine: makes assets from the stand-in's files: prefabs from their root class, ScriptableObjects
// from their JSON, text assets from text, and blank placeholders for art and sound (internal).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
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
                // Optional further lines give what the editor would have set: "tag: X" and "layer: N" on the root object;
                // "field: Class" (or "Owner.field: Class"): the child made for the field so named holds that class (for a
                // Component field: as the field's component; for a GameObject/Transform field: as one more component);
                // "component: [path/of/child] Class": a component on the root or on the child at that path;
                // "[Owner.]field: /path/of/child": the field refers to the object at that path (or its fitting component); Owner
                // is a class or, holding a '/', the path of the object whose scripts have the field; an array or list field gets
                // the object as one more element;
                // "json: {...}": the root component's serialized fields, as JsonUtility reads them ("json: path/of/child
                // Class {...}": those of the component on that child);
                // "active: path/of/child false": that object starts inactive (a popup that wakes when first shown);
                // "enabled: path/of/child Class false": that component starts disabled (a tween that waits for the code);
                // "event: path/of/child list /path/of/target Method [Argument]": the event list so named (onClick, onChange, ...)
                // of a component on that child gets a delegate to Method (taking no parameter, or one given by Argument) of the
                // target's script that has it.
                // "position: path/of/child x y z": that object's local position ("field: /a /b": an array field's items).
                string tag = null, layerText = null, json = null;
                List<string> inactive = new List<string>(), positions = new List<string>(), disabled = new List<string>();
                Dictionary<string, Type> extra = new Dictionary<string, Type>();
                List<string[]> added = new List<string[]>(), refs = new List<string[]>();
                List<string> childJson = new List<string>(), events = new List<string>();
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] kv = lines[i].Split(new[] { ':' }, 2);
                    if (kv.Length < 2) continue;
                    string key = kv[0].Trim(), val = kv[1].Trim();
                    if (key == "tag") tag = val;
                    else if (key == "layer") layerText = val;
                    else if (key == "json" && !val.StartsWith("{")) childJson.Add(val);
                    else if (key == "json") json = val;
                    else if (key == "event") events.Add(val);
                    else if (key == "position") positions.Add(val);
                    else if (key == "active") { if (val.EndsWith(" false")) inactive.Add(val.Substring(0, val.Length - 6).Trim()); }
                    else if (key == "enabled") { if (val.EndsWith(" false")) disabled.Add(val.Substring(0, val.Length - 6).Trim()); }
                    else if (val.StartsWith("/")) refs.Add(new[] { key, val });
                    else if (key == "component")
                    {
                        int sp = val.LastIndexOf(' ');
                        added.Add(new[] { sp < 0 ? "" : val.Substring(0, sp).Trim(), val.Substring(sp + 1) });
                    }
                    else if (Types.Find(val) != null) extra[key] = Types.Find(val);
                    else Debug.LogError("Prefab " + file + ": no class " + val);
                }
                GameObject go = MakePrefab(name, root, extra);
                foreach (string[] a in added) AddAt(go, a[0], a[1], extra, file);
                foreach (string[] r in refs) Refer(go, r[0], r[1], file);
                foreach (string e in events) Listen(go, e.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), file);
                if (json != null) JsonUtility.FromJsonOverwrite(json, go.GetComponent(root), Placeholder);
                foreach (string cj in childJson)
                {
                    string[] p = cj.Split(new[] { ' ' }, 3);
                    Transform t = p.Length < 3 ? null : go.transform.Find(p[0]);
                    Type ct = p.Length < 3 ? null : Types.Find(p[1]);
                    Component c = t == null || ct == null ? null : t.gameObject.GetComponent(ct);
                    if (c != null) JsonUtility.FromJsonOverwrite(p[2], c, Placeholder);
                    else Debug.LogError("Prefab " + file + ": no component for json " + cj);
                }
                foreach (string at in disabled)
                {
                    string[] p = at.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Transform t = p.Length < 2 ? null : go.transform.Find(p[0]);
                    Type bt = p.Length < 2 ? null : Types.Find(p[1]);
                    Behaviour b = t == null || bt == null ? null : t.gameObject.GetComponent(bt) as Behaviour;
                    if (b != null) b.enabled = false;
                    else Debug.LogError("Prefab " + file + ": no component for enabled " + at);
                }
                foreach (string at in positions)
                {
                    string[] p = at.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Transform t = p.Length < 4 ? null : go.transform.Find(p[0]);
                    if (t != null) t.localPosition = new Vector3(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture), float.Parse(p[3], CultureInfo.InvariantCulture));
                    else Debug.LogError("Prefab " + file + ": no object for position " + at);
                }
                foreach (string at in inactive)
                {
                    Transform t = go.transform.Find(at);
                    if (t != null) t.gameObject.SetActive(false);
                    else Debug.LogError("Prefab " + file + ": no object " + at);
                }
                int layer;
                if (tag != null) go.tag = tag;
                if (int.TryParse(layerText, out layer)) go.layer = layer;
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
        /// GameObject type a child named after the field holding that component, recursively (each class once on a path).
        /// A GameObject or Transform field named in extra gets a child holding the component of the class given there.</summary>
        internal static GameObject MakePrefab(string name, Type rootType, Dictionary<string, Type> extra)
        {
            GameObject go = new GameObject(name, false);
            Component c = go.AddComponent(rootType);
            Fill(c, new List<Type> { rootType }, extra);
            return go;
        }

        // A component of the class on the object at the path under the prefab's root (made if missing), with its own fields filled.
        static void AddAt(GameObject root, string at, string className, Dictionary<string, Type> extra, string file)
        {
            Type type = Types.Find(className);
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("Prefab " + file + ": no component class " + className);
                return;
            }
            Transform t = root.transform;
            List<Transform> steps = new List<Transform> { t };
            foreach (string part in at.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part, false).transform;
                    next.SetParent(t, false);
                }
                t = next;
                steps.Add(t);
            }
            foreach (Component c in t.gameObject.m_components) if (c.GetType() == type) return;
            Fill(t.gameObject.AddComponent(type), new List<Type> { type }, extra);
            for (int i = 1; i < steps.Count; i++) Link(steps[i - 1], steps[i]);
        }

        // A still empty serialized field named after the child, on a script of the parent, gets the child (or its fitting component).
        static void Link(Transform parent, Transform child)
        {
            foreach (Component c in parent.gameObject.m_components)
                for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Flags))
                    {
                        if (f.Name != child.name || !Cloner.IsSerialized(f) || f.GetValue(c) != null) continue;
                        if (f.FieldType == typeof(GameObject)) f.SetValue(c, child.gameObject);
                        else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(c, child.gameObject.GetComponent(f.FieldType));
                    }
        }

        // The field (of the scripts named Owner, or of any script) is pointed at the object at the path under the root.
        static void Refer(GameObject root, string key, string at, string file)
        {
            string[] paths = at.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Transform[] targets = new Transform[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                targets[i] = root.transform.Find(paths[i].TrimStart('/'));
                if (targets[i] == null)
                {
                    Debug.LogError("Prefab " + file + ": no object " + paths[i]);
                    return;
                }
            }
            Transform target = targets[0];
            int dot = key.LastIndexOf('.');
            string owner = dot < 0 ? null : key.Substring(0, dot), field = key.Substring(dot + 1);
            Transform ownerAt = owner != null && owner.Contains("/") ? root.transform.Find(owner) : null;
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
                for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(field, Flags);
                    if (f == null || !Cloner.IsSerialized(f) || (owner != null && c.GetType().Name != owner && t.Name != owner && c.transform != ownerAt)) continue;
                    bool list = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
                    Type vt = f.FieldType.IsArray ? f.FieldType.GetElementType() : list ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
                    // An array or list field gets each object as one more element.
                    if (list || f.FieldType.IsArray)
                    {
                        foreach (Transform tt in targets)
                        {
                            object item = ValueOf(tt, vt);
                            if (item == null) continue;
                            if (list) { ((IList)f.GetValue(c)).Add(item); continue; }
                            Array a = (Array)f.GetValue(c), n = Array.CreateInstance(vt, a == null ? 1 : a.Length + 1);
                            if (a != null) a.CopyTo(n, 0);
                            n.SetValue(item, n.Length - 1);
                            f.SetValue(c, n);
                        }
                        continue;
                    }
                    object value = ValueOf(target, vt);
                    if (value == null) continue;
                    // The child that was made for the field gives way to the object it now refers to.
                    Object old = f.GetValue(c) as Object;
                    GameObject oldGo = old is Component ? ((Component)old).gameObject : old as GameObject;
                    if (oldGo != null && oldGo != target.gameObject && oldGo.transform.parent == c.transform && oldGo.name == field) Engine.DestroyNow(oldGo);
                    f.SetValue(c, value);
                }
        }

        // What a reference of that type holds for the object: the object itself, or its component of that type.
        static object ValueOf(Transform t, Type type)
        {
            return type == typeof(GameObject) ? (object)t.gameObject : typeof(Component).IsAssignableFrom(type) ? t.gameObject.GetComponent(type) : null;
        }

        // The event list of a component on the object at the path gets a delegate to the method of a script on the target,
        // made by the list's element class from (script, method name, argument or null).
        static void Listen(GameObject root, string[] e, string file)
        {
            Transform at = e.Length < 4 ? null : root.transform.Find(e[0]), target = e.Length < 4 ? null : root.transform.Find(e[2].TrimStart('/'));
            if (at != null && target != null)
                foreach (Component c in at.gameObject.m_components)
                {
                    FieldInfo f = c.GetType().GetField(e[1], BindingFlags.Instance | BindingFlags.Public);
                    IList list = f == null ? null : f.GetValue(c) as IList;
                    if (list == null) continue;
                    string arg = e.Length > 4 ? e[4] : null;
                    foreach (Component s in target.gameObject.m_components)
                        if (s is MonoBehaviour && Array.Exists(s.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                            m => m.Name == e[3] && m.GetParameters().Length == (arg == null ? 0 : 1)))
                        {
                            list.Add(Activator.CreateInstance(f.FieldType.GetGenericArguments()[0], s, e[3], arg));
                            return;
                        }
                }
            Debug.LogError("Prefab " + file + ": no event " + string.Join(" ", e));
        }

        static Type Extra(Dictionary<string, Type> extra, object target, Type declaring, string field)
        {
            Type t;
            if (extra.TryGetValue(target.GetType().Name + "." + field, out t) || extra.TryGetValue(declaring.Name + "." + field, out t)
                || extra.TryGetValue(field, out t)) return t;
            return null;
        }

        static void Fill(object target, List<Type> path, Dictionary<string, Type> extra)
        {
            Component owner = target as Component;
            for (Type t = target.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!Cloner.IsSerialized(f)) continue;
                    Type ft = f.FieldType;
                    object cur = f.GetValue(target);
                    // Serialized strings are already "": AddComponent makes them so.
                    if (ft == typeof(string)) continue;
                    if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        // A class named for the field either is the field's component (a subclass, e.g. of an abstract type)
                        // or, for a GameObject/Transform field, one more component on the child.
                        Type more = Extra(extra, target, t, f.Name), ct = ft;
                        if (more != null && ft != typeof(GameObject) && ft != typeof(Transform) && ft.IsAssignableFrom(more)) { ct = more; more = null; }
                        if (owner == null || ct.IsAbstract || path.Contains(ct)) continue;
                        GameObject child = new GameObject(f.Name, false);
                        child.transform.SetParent(owner.transform, false);
                        if (more != null && !path.Contains(more))
                        {
                            path.Add(more);
                            Fill(child.AddComponent(more), path, extra);
                            path.RemoveAt(path.Count - 1);
                        }
                        if (ct == typeof(GameObject)) { f.SetValue(target, child); continue; }
                        Component cc = ct == typeof(Transform) ? child.transform : child.AddComponent(ct);
                        f.SetValue(target, cc);
                        if (cc is Transform) continue;
                        path.Add(ct);
                        Fill(cc, path, extra);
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
