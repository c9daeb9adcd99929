// Stand-in of the Unity engine: AssetBundle in the stand-in's plain form. A bundle is a folder, an asset a file in it:
//   X.prefab  text: the root component's class name -> a prefab object made from that class (see Assets.MakePrefab);
//             optional further lines: "tag: X", "layer: N" (root object), "field: Class" / "Owner.field: Class" (a component
//             on the child made for that GameObject/Transform field), "component: [path/of/child] Class" (see Assets.Load)
//   X.asset   first line: the ScriptableObject class name, then its JSON as JsonUtility writes it; an engine-object field
//             (AudioClip, Sprite, ...) may hold the asset's name as a string and gets a blank placeholder of that name
//   .txt .text .json .bytes .csv .xml  -> TextAsset;  art and sound -> blank placeholders of the requested type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        string m_folder;

        /// <summary>The bundle at the folder; unlike Unity, a folder may be open in several bundles at once (the stand-in's
        /// data keeps many assets in one folder where the game had a bundle each).</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            if (!Directory.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            AssetBundle b = new AssetBundle();
            b.m_folder = full;
            b.name = Path.GetFileName(full);
            return b;
        }


        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (m_folder == null) return null;
            string file = FindFile(name);
            if (file == null) return null;
            string key = file + "|" + type.FullName;
            Object o;
            if (m_assets.TryGetValue(key, out o) && !IsNull(o)) return o;
            o = Assets.Load(file, type);
            if (o != null) m_assets[key] = o;
            return o;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (m_folder == null) return;
            m_folder = null;
            if (unloadAllLoadedObjects) foreach (Object o in m_assets.Values) DestroyImmediate(o);
            m_assets.Clear();
        }

        // The file named as the code names the asset: by its file name, its path inside the bundle, or its name without extension.
        string FindFile(string name)
        {
            string p = Path.Combine(m_folder, name);
            if (File.Exists(p)) return p;
            p = Path.Combine(m_folder, Path.GetFileName(name));
            if (File.Exists(p)) return p;
            string bare = Path.GetFileNameWithoutExtension(name);
            foreach (string f in Directory.GetFiles(m_folder))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), bare, StringComparison.OrdinalIgnoreCase)
                    && (!Path.HasExtension(name) || string.Equals(Path.GetExtension(f), Path.GetExtension(name), StringComparison.OrdinalIgnoreCase)))
                    return f;
            return null;
        }
    }


    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }
}
