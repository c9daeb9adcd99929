/*
 * Sizes the hint bubble's background and clip width to fit the message that was laid out. For
 * example, a label 126 wide gives a width of 126 - 26 + 130 = 230, and three lines give a height
 * of 2 * 24 + 135 = 183. Both values have minimums of 130 and 135.
 */
using UnityEngine;

public class GuideHintMassage : GuideHintMassageBasic
{
    public UIPanel uipanel;

    int minLabelW = 26;
    int minSpriteW = 130;
    int minSpriteH = 135;

    [ContextMenu("test12123")]
    public void TestDuoHang()
    {
        ShowMassge("你好呀&BlockNormal&X2撒旦，我好呀&icon_star_01&啊是大");
    }


    public override void ShowMassge(string massge)
    {
        base.ShowMassge(massge);

        int spriteW = massgeLabel.width - minLabelW + minSpriteW;
        spriteW = spriteW < minSpriteW ? minSpriteW : spriteW;

        int spriteH = (line - 1) * 24 + minSpriteH;
        spriteH = spriteH < minSpriteH ? minSpriteH : spriteH;

        bg.height = spriteH;
        bg.width = spriteW;

        uipanel.baseClipRegion = new Vector4(uipanel.finalClipRegion.x, uipanel.finalClipRegion.y, spriteW, uipanel.finalClipRegion.w);
    }
}
