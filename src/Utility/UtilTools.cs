using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Small shared helpers: strings, hashes, ids, textures, instancing, layers and the list of
    /// objects kept across scene loads.
    /// </summary>
    public static class UtilTools
    {
        /// <summary>
        /// Every object kept across scene loads through SetDontDestroyOnLoad; a game reset destroys them.
        /// </summary>
        public static List<GameObject> allDontDestroyOnLoad = new List<GameObject>();

        public static void SetDontDestroyOnLoad(GameObject go)
        {
            allDontDestroyOnLoad.RemoveAll(g => g == null);
            if (!allDontDestroyOnLoad.Contains(go))
            {
                allDontDestroyOnLoad.Add(go);
            }
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        public static string CombineString(params string[] strs)
        {
            return string.Concat(strs);
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes, as 32 lower-case hex digits.
        /// </summary>
        public static string GetMD5(string source)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(source));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        public static string GetGUID()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The image file as a texture, or null if there is no such file.
        /// </summary>
        public static Texture2D GetTexture(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            return texture;
        }

        /// <summary>
        /// A copy of the template under parent (keeping its local placement), made active or not.
        /// </summary>
        public static GameObject Instantiate(GameObject prefab, Transform parent, bool active)
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab, parent, false);
            go.SetActive(active);
            return go;
        }

        public static void SetGameObjctLayer(string layerName, GameObject go, bool includeChildren = false)
        {
            SetGameObjctLayer(LayerMask.NameToLayer(layerName), go, includeChildren);
        }

        public static void SetGameObjctLayer(int layer, GameObject go, bool includeChildren = false)
        {
            go.layer = layer;
            if (includeChildren)
            {
                foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
                {
                    child.gameObject.layer = layer;
                }
            }
        }

        /// <summary>
        /// Seconds as h:mm:ss, or mm:ss under an hour; 90 gives "01:30".
        /// </summary>
        public static string TimeLabel(int seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            int hours = seconds / 3600;
            int minutes = seconds % 3600 / 60;
            if (hours > 0)
            {
                return string.Format("{0}:{1:00}:{2:00}", hours, minutes, seconds % 60);
            }
            return string.Format("{0:00}:{1:00}", minutes, seconds % 60);
        }
    }
}
