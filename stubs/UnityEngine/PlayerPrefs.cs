// Stand-in of the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;

        /// <summary>
        /// Unity keeps prefs in the registry on Windows and in a plist on macOS; this stub keeps
        /// them as JSON in persistentDataPath.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        s_values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
                }
                return s_values;
            }
        }

        internal static void Drop() { s_values = null; }

        /// <summary>
        /// Each set writes the whole file at once here, unlike Unity, which holds changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        static bool TryGet(string key, out string value) { return Values.TryGetValue(key, out value); }

        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int r;
            return TryGet(key, out v) && v[0] == 'i' && int.TryParse(v.Substring(1), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out r) ? r : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            string v;
            return TryGet(key, out v) && v[0] == 's' ? v.Substring(1) : defaultValue;
        }
        public static void Save()
        {
            if (s_values == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_values));
        }
    }
}
