using UnityEngine;
using Utility;

public class EditorLevelStateWidget : MonoBehaviour 
{
    public UISprite bg;
    public UILabel label;

    public bool isMyLevel;

    /// <summary>
    /// Only runs when isMyLevel is set; for other players' levels the widget keeps whatever text
    /// and sprite it already had.
    /// </summary>
    public void SetLevelState(CusLevelSaveInfo levelInfo)
    {
        if (isMyLevel) 
        {
            switch (levelInfo.levelStateType) 
            {
                case CusLevelSaveInfo.LevelStateType.NoPass:
                    label.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007054);
                    bg.spriteName = "Bg_Share_L";
                    break;
                case CusLevelSaveInfo.LevelStateType.Issue:
                    label.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007004);
                    bg.spriteName = "Bg_Share";
                    break;
                // Cleared but not yet published: no state text, on the unpublished background, so a
                // recycled widget keeps nothing of the previous level's state.
                case CusLevelSaveInfo.LevelStateType.Pass:
                    label.text = string.Empty;
                    bg.spriteName = "Bg_Share_L";
                    break;
            }
        }
    }
}
