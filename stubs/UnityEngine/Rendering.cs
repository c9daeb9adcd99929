// Stand-in of the Unity engine: rendering holders (Renderer, SpriteRenderer, MeshRenderer, MeshFilter, Mesh,
// Material, Shader, Sprite, Font, TextMesh): they keep what is set and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_sharedMaterial;
        bool m_ownMaterial;
        bool m_enabled = true;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        /// <summary>As in Unity, reading gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_ownMaterial)
                {
                    m_sharedMaterial = m_sharedMaterial == null ? new Material((Shader)null) : new Material(m_sharedMaterial);
                    m_ownMaterial = true;
                }
                return m_sharedMaterial;
            }
            set { m_sharedMaterial = value; m_ownMaterial = true; }
        }
        /// <summary>One material per renderer here.</summary>
        public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        Color m_color = Color.white;
        public Sprite sprite { get; set; }
        public Color color { get { return m_color; } set { m_color = value; } }
        public Vector2 size { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        /// <summary>
        /// Unity's mesh getter makes and keeps this filter's own copy of the shared mesh on first
        /// read; this stub returns whatever mesh was set.
        /// </summary>
        public Mesh mesh { get; set; }
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// Unity's vertices and triangles getters return new copies of the arrays; this stub
        /// returns the stored arrays themselves.
        /// </summary>
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a name it does not know; this stub always returns a new shader
        /// with the given name.
        /// </summary>
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; color = Color.white; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, object> kv in source.m_props) m_props[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public int renderQueue { get; set; }

        public void SetColor(string name, Color value) { m_props[name] = value; }
        public Color GetColor(string name) { object v; return m_props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.clear; }
        public void SetVector(string name, Vector4 value) { m_props[name] = value; }
        public void SetFloat(string name, float value) { m_props[name] = value; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        /// <summary>In world units, centred as the pivot places it.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                return new Bounds(size / 2f - pivot / pixelsPerUnit, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }

    public sealed class Font : Object
    {
        public Material material { get; set; }
    }

    public class TextMesh : Component
    {
        Color m_color = Color.white;
        public string text { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public Color color { get { return m_color; } set { m_color = value; } }
    }

    public static class GUILayout
    {
        /// <summary>No GUI is drawn here: a button is never pressed.</summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
    }

    public sealed class GUILayoutOption { }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
    }
}
