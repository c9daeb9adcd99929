/*
 * Lists the player's own levels filtered by state and opens a picked level's details. Issued
 * levels go to the other-level detail view and the rest to the base panel's view. The create entry
 * opens a new level in the editor.
 */
using UnityEngine;
using Utility;
using System.Collections.Generic;

public class MyLevelListPanel : LevelListPanelBasic
{
    public CusLevelSaveInfo.LevelStateType screenLevelWidget;
	public CusOtherlLevelDetailed cusOtherLevelDetailde;

	protected override List<CusLevelSaveInfo> ScreenLevelInfo (List<CusLevelSaveInfo> saveInfo)
	{
		List<CusLevelSaveInfo> cusLevelInfo = new List<CusLevelSaveInfo> ();
		if(screenLevelWidget != CusLevelSaveInfo.LevelStateType.All){ 
			for(int i = 0 ; i < saveInfo.Count ; i++){
				if(saveInfo[i].levelStateType == screenLevelWidget){
					cusLevelInfo.Add(saveInfo[i]);
				}
			}
		}else{
			// With All, the incoming list is returned as is.
			cusLevelInfo = saveInfo;
		}
		
		return cusLevelInfo;
	}

    public void SelectWidget(CusMyLevelWidget widget)
    {
		// The create widget returns before currWidget is set.
		if(widget.isCreate){
			CaretLevel ();
			return;
		}
        currWidget = widget;

		switch(widget.data.levelStateType){
		case(CusLevelSaveInfo.LevelStateType.Issue):
			cusOtherLevelDetailde.ShowDeta(currWidget.data);
			break;
		default:
			detaPanel.ShowDeta(currWidget.data);
			break;
		}
    }

	void CaretLevel ()
	{
		editorLevelPanel.ShowEditorLevelPanel();
		editorLevelPanel.editorLevelPanel.newLevelPanel.ShowNewLevelPanel();
	}
}
