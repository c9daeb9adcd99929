// Stand-in of the Unity engine: LayerMask. Unity's built-in layers keep their numbers; the project's own layers
// (kept by the editor) have the numbers that the game's Layers class and prefabs use; other names get the free
// user layers after them, in the order they are first asked.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "Player", "", "Item", "Ground", "Block", "Guidel3D" };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = s_names.IndexOf(layerName);
            if (i >= 0) return i;
            if (s_names.Count >= 32) return -1;
            s_names.Add(layerName);
            return s_names.Count - 1;
        }
    }
}
