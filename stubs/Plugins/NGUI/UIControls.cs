// Stand-in for NGUI's input side: UICamera, UIEventListener, UIButton, UIToggle, UIInput, UISlider,
// UIDragDropItem, UIGrid and UIScrollView. Events come as NGUI sends them: the object gets the
// message OnClick (OnDragStart, OnDrag, OnDragEnd), as the host's click command sends it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public GameObject current;
    }

    /// <summary>While set, NGUI sends no input events.</summary>
    public static bool ignoreAllEvents = false;
    public static Camera currentCamera;
    public static GameObject hoveredObject;
    public static MouseOrTouch controller = new MouseOrTouch();

    void Awake()
    {
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
    }

    /// <summary>Fills touch.current with the object under touch.pos, or null.</summary>
    public static void Raycast(MouseOrTouch touch)
    {
        RaycastHit hit;
        if (currentCamera != null && Physics.Raycast(currentCamera.ScreenPointToRay(touch.pos), out hit, float.MaxValue))
            touch.current = hit.collider.gameObject;
        else
            touch.current = null;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UIButton : MonoBehaviour
{
    /// <summary>What the button's press tweens move; set by code, so a prefab makes no child for it.</summary>
    public GameObject tweenTarget { get; set; }
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> s_list = new List<UIToggle>();

    /// <summary>Toggles of one group other than 0 are exclusive: turning one on turns the others off.</summary>
    public int group = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mIsActive;

    /// <summary>A toggle of a group is turned off only by turning another one of the group on.</summary>
    public bool value
    {
        get { return mIsActive; }
        set { if (group == 0 || value) Set(value); }
    }

    void OnEnable() { s_list.Add(this); }
    void OnDisable() { s_list.Remove(this); }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    void Set(bool state)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
            foreach (UIToggle t in s_list.ToArray())
                if (t != this && t != null && t.group == group) t.Set(false);
        mIsActive = state;
        EventDelegate.Execute(onChange);
    }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mValue = "";
    string mDefaultText = "";

    /// <summary>Shown by the label while the value is empty.</summary>
    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value; UpdateLabel(); }
    }

    /// <summary>Setting a different value shows it and runs onChange.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    /// <summary>Ends the input as the Return key does: runs onSubmit.</summary>
    public void Submit()
    {
        EventDelegate.Execute(onSubmit);
    }

    void UpdateLabel()
    {
        if (label != null) label.text = mValue.Length == 0 ? mDefaultText : mValue;
    }
}

public class UISlider : MonoBehaviour
{
    float mValue;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

/// <summary>An item dragged by NGUI's drag messages; the game's items override what a drag does.</summary>
public class UIDragDropItem : MonoBehaviour
{
    protected virtual void Start() { }
    protected virtual void OnDragStart() { }
    protected virtual void OnDrag(Vector2 delta) { }
    protected virtual void OnDragEnd() { }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    /// <summary>Cells per row (or column); 0 puts all in one line.</summary>
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    /// <summary>Order of the children; when unset they keep their order in the hierarchy.</summary>
    public Comparison<Transform> onCustomSort;

    /// <summary>The grid places its children on its next update.</summary>
    public bool repositionNow { set { if (value) enabled = true; } }

    void Start() { Reposition(); enabled = false; }
    void Update() { Reposition(); enabled = false; }

    /// <summary>Lays the children out in cells from the top left, row by row (Horizontal) or column by column.</summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (onCustomSort != null) list.Sort(onCustomSort);
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    /// <summary>Scroll position from 0 (start) to 1 (end).</summary>
    public float progress;
    /// <summary>Momentum of the mouse wheel.</summary>
    public float mScroll;

    /// <summary>A scroll view needs a panel on its object (NGUI requires one there).</summary>
    public UIPanel panel { get { UIPanel p = GetComponent<UIPanel>(); return p != null ? p : gameObject.AddComponent<UIPanel>(); } }

    /// <summary>The box around the widgets below the scroll view, in its own space.</summary>
    public Bounds bounds
    {
        get
        {
            UIWidget[] ws = GetComponentsInChildren<UIWidget>();
            if (ws.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f);
            Vector3 max = new Vector3(float.MinValue, float.MinValue, 0f);
            foreach (UIWidget w in ws)
            {
                Vector3 c = transform.InverseTransformPoint(w.transform.position);
                min = Vector3.Min(min, c - new Vector3(w.width, w.height, 0f) * 0.5f);
                max = Vector3.Max(max, c + new Vector3(w.width, w.height, 0f) * 0.5f);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    /// <summary>Back to the start of the content.</summary>
    public void ResetPosition()
    {
        progress = 0f;
        mScroll = 0f;
    }

    /// <summary>Stops the spring back; the stand-in's content does not spring.</summary>
    public void DisableSpring()
    {
    }
}
