/*
 * Lays out a hint message that can contain inline icons. The message is split on '\n', and each
 * line goes through UpdateText. UpdateText replaces each &name& token with four spaces and records
 * how far along the line the icon sits, using glyph widths from the label's font. SetIcon then
 * places UISprite copies of the icon template at those offsets. Sprites are reused between
 * messages through a free list. LateUpdate keeps the bubble on a world target until Cloae clears
 * it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Utility;


public class GuideHintMassageBasic : MonoBehaviour
{

    private Transform target;
    protected int line;

    public UILabel massgeLabel;
    public UISprite icon;
    public UISprite bg;
    private StringBuilder buidler;
    public TweenPosition tweenPositon;
    private Transform myTran;
    /// <summary>
    /// xOff is the pixel distance from the start of the line to the icon slot.
    /// </summary>
    public struct IconInfo
    {
        public string iconName;
        public float xOff;
    }

    public void Awake()
    {
        myTran = transform;
    }

    [ContextMenu("asdasda")]
    public void Test11()
    {
        ShowMassge("拖动&BlockSleep&，让艾米到达下一个平台");
    }
    /// <summary>
    /// uisprites holds the icons currently shown and outUisprites holds hidden ones ready for
    /// reuse. Each ShowMassge moves every shown icon to the free list first.
    /// </summary>
    List<UISprite> uisprites = new List<UISprite>();

    List<UISprite> outUisprites = new List<UISprite>();
    protected int currIconLine;
    public virtual void ShowMassge(string massge)
    {
        // Sprites from the last message are hidden and pooled in outUisprites.
        for (int i = 0; i < uisprites.Count; i++)
        {
            uisprites[i].gameObject.SetActive(false);
            outUisprites.Add(uisprites[i]);
        }
        uisprites.Clear();

        // The font has to be set before GetGlyphWidth is used to measure the lines.
        NGUIText.dynamicFont = massgeLabel.trueTypeFont;


        buidler = new StringBuilder();
        string[] strs = massge.Split('\n');

        line = strs.Length;
        // currIconLine goes down by one after each line, so the first line gets the highest y. For
        // example, with three lines the base SetIcon uses y = 36, then 24, then 12.
        currIconLine = line;


        string labelText = string.Empty;
        for (int i = 0; i < strs.Length; i++)
        {
            UpdateText(strs[i]);
            if (i < strs.Length - 1)
            {
                labelText += (buidler.ToString()) + "\n";
            }
            else
            {
                labelText += buidler.ToString();
            }
            buidler = new StringBuilder();
        }
        massgeLabel.text = labelText;
        massgeLabel.ProcessText();
        tweenPositon.ResetToBeginning();
        tweenPositon.PlayForward();


    }

    /// <summary>
    /// For example, in "拖动&amp;BlockSleep&amp;…" the icon name is BlockSleep and xOff is the width
    /// of 拖动. Four spaces replace the token and 32 is added to the running width. A closing '&amp;'
    /// is expected after each name.
    /// </summary>
    void UpdateText(string massge)
    {
        char[] chs = massge.ToCharArray();
        int lasetChar = 0; ;
        float currXlenth = 0;
        massgeLabel.text = massge;
        massgeLabel.MakePixelPerfect();
        NGUIText.dynamicFont = massgeLabel.trueTypeFont;
        List<IconInfo> icons = new List<IconInfo>();
        for (int i = 0; i < chs.Length; i++)
        {
            char c = chs[i];
            if (c.Equals('&'))
            {
                IconInfo info = new IconInfo();
                StringBuilder icon = new StringBuilder();
                for (int j = i + 1; j < chs.Length; j++)
                {
                    if (chs[j].Equals('&'))
                    {
                        i = j;
                        break;

                    }
                    else
                    {
                        icon.Append(chs[j]);
                    }
                }
                info.iconName = icon.ToString();
                Debug.Log(currXlenth);
                info.xOff = currXlenth;
                // The icon slot counts as a space, so the next glyph's kerning is measured against
                // a space.
                c = ' ';
                buidler.Append("    ");
                currXlenth += 32;
                icons.Add(info);
            }
            else
            {
                buidler.Append(chs[i]);
                currXlenth += NGUIText.GetGlyphWidth(c, lasetChar);
            }

            lasetChar = c;
        }

        SetIcon(icons, currXlenth);
        currIconLine--;
    }

    protected virtual void SetIcon(List<IconInfo> icons, float lineWidth)
    {
        float y = 12 + (currIconLine - 1) * 12;
        // Assumes a centred label. With the label at x 0 and a line width of 200, icons start from
        // -100 plus their xOff.
        float x = massgeLabel.transform.localPosition.x - lineWidth / 2;
        for (int j = 0; j < icons.Count; j++)
        {
            CratIcon(icons[j], x, y);

        }
    }

    /// <summary>
    /// Takes the first free sprite if there is one, and otherwise clones the icon template. It is
    /// always reparented under the label.
    /// </summary>
    protected void CratIcon(IconInfo iconInfo, float x, float y)
    {
        UISprite cIcon = null;
        if (outUisprites.Count > 0)
        {
            cIcon = outUisprites[0];
            outUisprites.RemoveAt(0);
        }


        if (cIcon == null)
        {
            GameObject go = UnityEngine.Object.Instantiate(icon.gameObject);
            cIcon = go.GetComponent<UISprite>();
        }
        cIcon.gameObject.SetActive(true);
        cIcon.transform.SetParent(massgeLabel.transform);
        Debug.Log("icon" + y);


        cIcon.transform.localPosition = new Vector3(x + iconInfo.xOff, y, 0);


        cIcon.transform.localScale = Vector3.one;
        cIcon.spriteName = iconInfo.iconName;
        uisprites.Add(cIcon);
    }


    public void SetTarget(Transform target)
    {
        this.target = target;
    }
    /// <summary>
    /// Runs every frame while a target is set, so it overrides any fixed position until Cloae
    /// clears the target.
    /// </summary>
    public void LateUpdate()
    {
        if (target != null)
        {
            myTran.position = UIManager.Instance.WorldToUIWorld(target.position);
        }

    }

    public void Cloae()
    {
        this.target = null;
    }
}
