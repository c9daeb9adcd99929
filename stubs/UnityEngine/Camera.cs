// Stand-in of the Unity engine: Camera, which renders nothing but maps screen and world points.
// A new camera is orthographic here (the game's cameras are); Screen gives the screen size.

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_orthographicSize = 5f;
        float m_fieldOfView = 60f;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// pixelWidth and pixelHeight cover the whole target or screen here; Unity scales them by
        /// the camera's viewport rect.
        /// </summary>
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        /// <summary>
        /// Render draws nothing in this stub; Unity renders the view into the target texture or the
        /// screen.
        /// </summary>
        public void Render() { }

        // Half the view's height in world units at distance d.
        float HalfHeight(float d) { return orthographic ? m_orthographicSize : d * Mathf.Tan(m_fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float hh = HalfHeight(p.z);
            float nx = (p.x - pixelWidth * 0.5f) / (pixelHeight * 0.5f) * hh;
            float ny = (p.y - pixelHeight * 0.5f) / (pixelHeight * 0.5f) * hh;
            Transform t = transform;
            return t.position + t.right * nx + t.up * ny + t.forward * p.z;
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Transform t = transform;
            Vector3 l = Quaternion.Inverse(t.rotation) * (w - t.position);
            float hh = HalfHeight(l.z);
            if (hh == 0f) hh = 1e-6f;
            return new Vector3(pixelWidth * 0.5f + l.x / hh * pixelHeight * 0.5f, pixelHeight * 0.5f + l.y / hh * pixelHeight * 0.5f, l.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
            Vector3 far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public struct Ray
    {
        Vector3 m_origin, m_direction;
        public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }
        public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
        public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_origin + m_direction * distance; }
    }
}
