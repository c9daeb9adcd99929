/*
 * A card for the player's own levels: a click goes to MyLevelListPanel.SelectWidget, and showing
 * it adds the state widget on top of the base display.
 */
using UnityEngine;
using Utility;

public class CusMyLevelWidget : CusLevelWidgetBasic
{
    public bool isCreate;
    public EditorLevelStateWidget levelStateWidget;


    public UILabel levelState;

    

    public MyLevelListPanel levelLocal;

    public override void OnClickWidget(GameObject go)
    {
        levelLocal.SelectWidget(this);
    }

    public override void ShowLevelWidget(CusLevelSaveInfo data)
    {
        base.ShowLevelWidget(data);

        levelStateWidget.SetLevelState(data);

        
    }
}
