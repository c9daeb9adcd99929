// Stand-in for NGUI's widgets: UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIAtlas and NGUIText.
// They keep what is set (text, sprite, texture, colour, size, depth, clip region) and draw nothing.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    Color mColor = Color.white;
    int mWidth = 100;
    int mHeight = 100;
    internal UIPanel mPanel;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }

    /// <summary>The panel that draws the widget: the one it was added to, else the nearest one above it.</summary>
    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponentInParent<UIPanel>();
            return mPanel;
        }
        set { mPanel = value; }
    }

    public void RemoveFromPanel()
    {
        if (mPanel != null) mPanel.RemoveWidget(this);
        mPanel = null;
    }

    /// <summary>The panel is looked up again from the new parents.</summary>
    public void ParentHasChanged()
    {
        mPanel = null;
    }

    /// <summary>Snaps the position to whole pixels.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
    }
}

public class UILabel : UIWidget
{
    string mText = "";
    static readonly Regex s_colorTags = new Regex(@"\[([0-9a-fA-F]{6}|-)\]");

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize = 16;
    public Font trueTypeFont;

    /// <summary>Measures the text as a label that resizes freely: width of the longest line, a line of fontSize per line.</summary>
    public void ProcessText()
    {
        NGUIText.dynamicFont = trueTypeFont;
        NGUIText.fontSize = fontSize;
        string[] lines = s_colorTags.Replace(mText, "").Split('\n');
        float longest = 0f;
        foreach (string line in lines)
        {
            float w = 0f;
            int prev = 0;
            foreach (char c in line)
            {
                w += NGUIText.GetGlyphWidth(c, prev);
                prev = c;
            }
            longest = Mathf.Max(longest, w);
        }
        width = Mathf.CeilToInt(longest);
        height = lines.Length * fontSize;
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        ProcessText();
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public UIAtlas atlas;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;

    /// <summary>Takes the size of the texture.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mainTexture == null) return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    public int depth;
    public Vector4 baseClipRegion;
    internal List<UIWidget> widgets = new List<UIWidget>();

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    /// <summary>The clip region as drawn (no clip offset on the stand-in).</summary>
    public Vector4 finalClipRegion { get { return baseClipRegion; } }

    /// <summary>Corners of the clip region in world space: bottom left, top left, top right, bottom right.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z, y0 = cr.y - 0.5f * cr.w, x1 = x0 + cr.z, y1 = y0 + cr.w;
            return new Vector3[] { transform.TransformPoint(x0, y0, 0f), transform.TransformPoint(x0, y1, 0f),
                transform.TransformPoint(x1, y1, 0f), transform.TransformPoint(x1, y0, 0f) };
        }
    }

    public void AddWidget(UIWidget w)
    {
        if (!widgets.Contains(w)) widgets.Add(w);
        w.mPanel = this;
    }

    public void RemoveWidget(UIWidget w)
    {
        widgets.Remove(w);
        if (w.mPanel == this) w.mPanel = null;
    }
}

/// <summary>A sprite atlas; the stand-in holds no sprites.</summary>
public class UIAtlas : MonoBehaviour
{
}

public static class NGUIText
{
    public static Font dynamicFont;
    internal static int fontSize = 16;

    /// <summary>Width of a glyph at the current font size: half the size for ASCII, the whole size for others.</summary>
    public static float GetGlyphWidth(int ch, int prev)
    {
        return ch < 127 ? fontSize * 0.5f : fontSize;
    }
}
