/*
 * A hint bubble with an arrow that can be rotated. It grows by 18 pixels per extra line, and its
 * clip region shrinks to the sprite width while keeping its left edge. Icons start at the label's
 * x position instead of being centred on the line.
 */
using UnityEngine;

public class GuideHintMassageArrow : GuideHintMassageBasic
{

    public UIPanel uipanel;
    public Transform xuanZhuan;
    int minLabelW = 126;
    int minSpriteW = 200;
    int minSpriteH = 137;

    [ContextMenu("test12123")]
    public void TestDuoHang()
    {
        ShowMassge("你好呀&BlockNormal&X2撒旦，我好呀&icon_star_01&");
    }

    public void SetVe3(Vector3 pos, Vector3 angle)
    {
        transform.position = pos;
        transform.localEulerAngles = angle;
        // The world rotation of xuanZhuan is reset so its contents stay upright while the bubble
        // rotates. For any non-zero angle it is raised by 15 per extra line.
        xuanZhuan.eulerAngles = Vector3.zero;
        if (angle != Vector3.zero)
        {
            xuanZhuan.localPosition = new Vector3(xuanZhuan.localPosition.x, 15 * (line - 1), 0);
        }
        else
        {
            xuanZhuan.localPosition = new Vector3(xuanZhuan.localPosition.x, 0, 0);
        }
    }

    protected override void SetIcon(System.Collections.Generic.List<IconInfo> icons, float lineWidth)
    {
        // The y position uses a 24-pixel line step. The line width is ignored because icons are
        // offset from the label's own x.
        float y = 12 + (currIconLine - 1) * 24;
        float x = massgeLabel.transform.localPosition.x;
        for (int j = 0; j < icons.Count; j++)
        {
            CratIcon(icons[j], x, y);
        }
    }

    public override void ShowMassge(string massge)
    {
        base.ShowMassge(massge);
        Debug.Log(line);
        int spriteW = massgeLabel.width - minLabelW + minSpriteW;
        spriteW = spriteW < minSpriteW ? minSpriteW : spriteW;

        int spriteH = (line - 1) * 18 + minSpriteH;
        spriteH = spriteH < minSpriteH ? minSpriteH : spriteH;

        bg.width = spriteW;
        bg.height = spriteH;

        float x = uipanel.finalClipRegion.x;
        float z = uipanel.finalClipRegion.z;
        // Moves the clip centre so the left edge stays put. For example, a clip width of 300 and
        // spriteW 200 moves x left by 50.
        x -= (z - spriteW) / 2;
        uipanel.baseClipRegion = new Vector4(x, uipanel.finalClipRegion.y, spriteW, uipanel.finalClipRegion.w);

    }
}
