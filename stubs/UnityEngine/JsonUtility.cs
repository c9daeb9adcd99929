// Stand-in of the Unity engine: JsonUtility over the fields Unity serializes (public or [SerializeField]).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object o = Cloner.New(type);
            Fill(o, Parse(json));
            return o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            Fill(objectToOverwrite, Parse(json));
        }

        // The asset loader's way to turn an asset name given as a string for an engine-object field into that asset.
        [ThreadStatic] static Func<Type, string, Object> s_resolver;
        internal static void FromJsonOverwrite(string json, object target, Func<Type, string, Object> resolver)
        {
            s_resolver = resolver;
            try { FromJsonOverwrite(json, target); }
            finally { s_resolver = null; }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (Cloner.IsSerialized(f)) yield return f;
        }

        // ---- writing ----
        static void Indent(StringBuilder sb, bool pretty, int level)
        {
            if (!pretty) return;
            sb.Append('\n');
            sb.Append(' ', level * 4);
        }

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int level, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                Indent(sb, pretty, level + 1);
                WriteString(sb, f.Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, level + 1, depth + 1);
            }
            if (!first) Indent(sb, pretty, level);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type type, bool pretty, int level, int depth)
        {
            if (type == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (type == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (type.IsEnum) { sb.Append(System.Convert.ToInt64(v, Inv).ToString(Inv)); return; }
            if (type == typeof(float)) { sb.Append(((float)v).ToString("R", Inv)); return; }
            if (type == typeof(double)) { sb.Append(((double)v).ToString("R", Inv)); return; }
            if (type.IsPrimitive || type == typeof(decimal)) { sb.Append(System.Convert.ToString(v, Inv)); return; }
            if (typeof(Object).IsAssignableFrom(type))
            {
                sb.Append("{\"instanceID\":").Append(Object.IsNull((Object)v) ? 0 : ((Object)v).GetInstanceID()).Append('}');
                return;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                sb.Append('[');
                bool first = true;
                if (v != null)
                    foreach (object e in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Indent(sb, pretty, level + 1);
                        WriteValue(sb, e, et, pretty, level + 1, depth + 1);
                    }
                if (!first) Indent(sb, pretty, level);
                sb.Append(']');
                return;
            }
            if (v == null)
            {
                if (depth > 10) { sb.Append("{}"); return; }
                v = Cloner.New(type);
            }
            WriteObject(sb, v, pretty, level, depth);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- reading ----
        static void Fill(object target, object parsed)
        {
            Dictionary<string, object> d = parsed as Dictionary<string, object>;
            if (d == null) throw new ArgumentException("JSON parse error: the document root must be an object.");
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                object raw;
                if (!d.TryGetValue(f.Name, out raw)) continue;
                object cur = f.GetValue(target);
                object v;
                if (Convert(raw, f.FieldType, cur, out v)) f.SetValue(target, v);
            }
        }

        static bool Convert(object raw, Type type, object current, out object result)
        {
            result = null;
            try
            {
                if (type == typeof(string)) { if (raw is string) { result = raw; return true; } return false; }
                if (type == typeof(bool)) { if (raw is bool) { result = raw; return true; } return false; }
                if (type.IsEnum)
                {
                    if (!(raw is JNum)) return false;
                    result = Enum.ToObject(type, long.Parse(Num(raw), NumberStyles.Integer, Inv));
                    return true;
                }
                if (type.IsPrimitive || type == typeof(decimal))
                {
                    string n = Num(raw);
                    if (n == null) return false;
                    if (type == typeof(float)) result = float.Parse(n, NumberStyles.Float, Inv);
                    else if (type == typeof(double)) result = double.Parse(n, NumberStyles.Float, Inv);
                    else if (type == typeof(decimal)) result = decimal.Parse(n, NumberStyles.Float, Inv);
                    else result = System.Convert.ChangeType(decimal.Parse(n, NumberStyles.Float, Inv), type, Inv);
                    return true;
                }
                if (typeof(Object).IsAssignableFrom(type))
                {
                    if (s_resolver == null || !(raw is string)) return false;
                    result = s_resolver(type, (string)raw);
                    return true;
                }
                if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    List<object> l = raw as List<object>;
                    if (l == null) return false;
                    Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    IList list = type.IsArray ? (IList)Array.CreateInstance(et, l.Count) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < l.Count; i++)
                    {
                        object e;
                        if (!Convert(l[i], et, null, out e)) e = et.IsValueType ? Activator.CreateInstance(et) : null;
                        if (type.IsArray) list[i] = e; else list.Add(e);
                    }
                    result = list;
                    return true;
                }
                if (!(raw is Dictionary<string, object>)) return false;
                object o = current ?? Cloner.New(type);
                Fill(o, raw);
                result = o;
                return true;
            }
            catch (FormatException) { return false; }
            catch (OverflowException) { return false; }
        }

        static string Num(object raw)
        {
            if (raw is JNum) return ((JNum)raw).text;
            if (raw is bool) return (bool)raw ? "1" : "0";
            return null;
        }

        internal static object Parse(string json)
        {
            int i = 0;
            return ParseValue(json, ref i);
        }

        static void Skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        static object ParseValue(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length) throw new ArgumentException("JSON parse error: unexpected end.");
            char c = s[i];
            if (c == '{')
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                i++;
                Skip(s, ref i);
                if (s[i] == '}') { i++; return d; }
                while (true)
                {
                    Skip(s, ref i);
                    string key = ParseString(s, ref i);
                    Skip(s, ref i);
                    if (s[i] != ':') throw new ArgumentException("JSON parse error: ':' expected at " + i);
                    i++;
                    d[key] = ParseValue(s, ref i);
                    Skip(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    if (s[i] == '}') { i++; return d; }
                    throw new ArgumentException("JSON parse error at " + i);
                }
            }
            if (c == '[')
            {
                List<object> l = new List<object>();
                i++;
                Skip(s, ref i);
                if (s[i] == ']') { i++; return l; }
                while (true)
                {
                    l.Add(ParseValue(s, ref i));
                    Skip(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    if (s[i] == ']') { i++; return l; }
                    throw new ArgumentException("JSON parse error at " + i);
                }
            }
            if (c == '"') return ParseString(s, ref i);
            if (string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
            if (string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
            if (string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
            int start = i;
            while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
            if (i == start) throw new ArgumentException("JSON parse error at " + i);
            return new JNum { text = s.Substring(start, i - start) };
        }

        sealed class JNum { public string text; }

        static string ParseString(string s, ref int i)
        {
            if (s[i] != '"') throw new ArgumentException("JSON parse error: string expected at " + i);
            i++;
            StringBuilder sb = new StringBuilder();
            while (s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\') { sb.Append(c); continue; }
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, Inv)); i += 4; break;
                    default: sb.Append(e); break;
                }
            }
            i++;
            return sb.ToString();
        }
    }
}
