/*
 * A card for levels made by other players. It adds the like count and author name to the base
 * display and passes clicks to OtherLevelListPanel. The clear icon depends on the editor main
 * interface's space state.
 */
using UnityEngine;
using Utility;

public class CusOtherLevelWidget : CusLevelWidgetBasic
{
    public UILabel dianZhan;
    public UILabel playerName;

    public UISprite likeSp;

    public OtherLevelListPanel otherLevelPanel;

    public UISprite passIcon;
    
    public override void ShowLevelWidget(CusLevelSaveInfo data)
    {
        base.ShowLevelWidget(data);
        // The like count comes from linkCount.
        dianZhan.text = data.linkCount.ToString();
        playerName.text = data.playerName;

        // The space state is read each time the card is shown, so a change of space takes effect
        // only after the card is shown again.
        EditorMainInterfacePanel.SpaceState spaceState = otherLevelPanel.editorLevelPanel.editorMainInter.spaceState;

        // The clear icon shows only in My Space (played and collected levels); NoPass hides it, Issue and Pass each
        // set their own star sprite.
        if (spaceState == EditorMainInterfacePanel.SpaceState.MySpace)
        {
            passIcon.gameObject.SetActive(true);

            

            // A pass state not listed here leaves the icon visible with whatever sprite it already
            // had.
            switch (data.playerPassState)
            {
                case CusLevelSaveInfo.LevelStateType.NoPass:
                    passIcon.gameObject.SetActive(false);
                    break;

                case CusLevelSaveInfo.LevelStateType.Issue:
                    passIcon.gameObject.SetActive(true);
                    passIcon.spriteName = "Icon_Star_G_s";
                    break;

                case CusLevelSaveInfo.LevelStateType.Pass:
                    passIcon.gameObject.SetActive(true);
                    passIcon.spriteName = "Icon_Star_S_s";
                    break;
            }
        }
        else
        {
            passIcon.gameObject.SetActive(false);
        }
    }

    public override void OnClickWidget(GameObject go)
    {
        otherLevelPanel.SelectWidget(this);
    }
}
