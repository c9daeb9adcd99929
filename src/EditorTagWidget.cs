/*
 * Shows a level's category tag as a sprite plus a localized label. Tags not handled by the switch
 * leave the widget unchanged.
 */
using UnityEngine;
using Utility;

public class EditorTagWidget : MonoBehaviour {

    public UISprite bg;
    public UILabel label;

    public void SetLevelState(CusLevelSaveInfo levelInfo)
    {
        switch (levelInfo.levelTag)
        {
            case CusLevelSaveInfo.LevelTag.Brain:
                SetInfo("Bg_Label_02", Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005076));
                break;
            case CusLevelSaveInfo.LevelTag.Leisure:
                SetInfo("Bg_Label_01", Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005075));
                break;
            case CusLevelSaveInfo.LevelTag.Other:
                SetInfo("Bg_Label_04", Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005078));
                break;
            case CusLevelSaveInfo.LevelTag.Scenery:
                SetInfo("Bg_Label_03", Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005077));
                break;
        }
    }

    /// <summary>
    /// Null checks let this be used on prefabs that lack a label or a background sprite.
    /// </summary>
    private void SetInfo(string iconName, string labelName)
    {
        if (label != null)
        {
            label.text = labelName;
        }
        if (bg != null)
        {
            bg.spriteName = iconName;
        }
    }
}
