// Stand-in of the Unity engine: Input. Keys (and mouse buttons, KeyCode.Mouse0..2) are pressed for a frame by
// EngineLoop.PressKey or held across frames by EngineLoop.HoldKey, the pointer is placed by EngineLoop.SetPointer;
// there are no touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_next = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_kept = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_prev = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            s_prev.Clear();
            s_prev.UnionWith(s_held);
            s_held.Clear();
            s_held.UnionWith(s_next);
            s_held.UnionWith(s_kept);
            s_next.Clear();
        }
        internal static Vector3 s_pointer;
        static GameObject s_mouseTarget;

        internal static void Reset() { s_next.Clear(); s_kept.Clear(); s_held.Clear(); s_prev.Clear(); s_pointer = Vector3.zero; s_mouseTarget = null; }

        /// <summary>OnMouseDown to the object under the pointer when the left button goes down, OnMouseUp to it when released.</summary>
        internal static void SendMouseMessages()
        {
            // Only OnMouseDown and OnMouseUp are sent in this stub, unlike Unity, which also sends
            // OnMouseDrag, OnMouseUpAsButton, OnMouseEnter, OnMouseOver and OnMouseExit.
            if (GetMouseButtonDown(0))
            {
                s_mouseTarget = ObjectUnderPointer();
                if (s_mouseTarget != null) Messages.Send(s_mouseTarget, "OnMouseDown", null, false, SendMessageOptions.DontRequireReceiver);
            }
            else if (GetMouseButtonUp(0) && s_mouseTarget != null)
            {
                GameObject target = s_mouseTarget;
                s_mouseTarget = null;
                if (target) Messages.Send(target, "OnMouseUp", null, false, SendMessageOptions.DontRequireReceiver);
            }
        }

        // The nearest 2D collider under the pointer as the main camera sees it, else the first 3D collider the ray meets.
        static GameObject ObjectUnderPointer()
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            Vector2 p = cam.ScreenToWorldPoint(new Vector3(s_pointer.x, s_pointer.y, 0f));
            Collider2D best = null;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_components)
                {
                    Collider2D col = c as Collider2D;
                    if (col != null && col.enabled && col.Contains(p) && (best == null || go.transform.position.z < best.transform.position.z)) best = col;
                }
            }
            if (best != null) return best.gameObject;
            RaycastHit hit;
            return Physics.Raycast(cam.ScreenPointToRay(s_pointer), out hit, cam.farClipPlane) ? hit.collider.gameObject : null;
        }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_held.Contains(key) && !s_prev.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_held.Contains(key) && s_prev.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return s_pointer; } }
        public static int touchCount { get { return 0; } }
        /// <summary>
        /// Any index gives an empty Touch in this stub, unlike Unity, which throws an
        /// ArgumentException for an index that has no touch.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch(); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
