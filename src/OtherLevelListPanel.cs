/*
 * Lists other players' levels filtered by tag and opens details for a picked widget. It also sets
 * the More button's text from whether the space showing it can load more.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtherLevelListPanel : LevelListPanelBasic
{
    public CusLevelSaveInfo.LevelTag levelTag;
    public GlobalConfig.LevelType levelType;
	public UILabel moreButtonLabel;

    protected override List<CusLevelSaveInfo> ScreenLevelInfo (List<CusLevelSaveInfo> saveInfo)
	{
		List<CusLevelSaveInfo> cusLevelInfo = new List<CusLevelSaveInfo> ();
		if (levelTag != CusLevelSaveInfo.LevelTag.All) {
			for (int i = 0; i < saveInfo.Count; i++) {
				if (saveInfo [i].levelTag == levelTag) {
					cusLevelInfo.Add (saveInfo [i]);
				}
			}
		} else {
			// With All, the incoming list is returned as is.
			cusLevelInfo = saveInfo;
		}
		return cusLevelInfo;
	}

	public void SelectWidget (CusOtherLevelWidget widget)
	{
		currWidget = widget;
		detaPanel.ShowDeta (currWidget.data);
	}

	public override void ShowMyLevel (List<CusLevelSaveInfo> levelInfos)
	{
		base.ShowMyLevel (levelInfos);
		bool isMore = false;
		// My Space reads EditorLevelPanel.currLevelInfo, which ClickHistory must have set; Find
		// Space uses its own paging. Any other space shows the no-more text.
		if (mainInterface.currShowSpace is MySpacePanel) {
			isMore = mainInterface.editorLevelPanel.currLevelInfo.IsOwnMore();
		} else if (mainInterface.currShowSpace is FindSpaceLevelPanel) {
			isMore = mainInterface.findSpaceLevel.IsOwnMore();
		}
		SetMoreLabel (isMore);
	}

	public void SetMoreLabel(bool isMore){
		if (isMore) {
			moreButtonLabel.text = RTDataManager.Instance.GetLanguageTxtById(1007058);
		} else {
			moreButtonLabel.text = RTDataManager.Instance.GetLanguageTxtById(1007102);
		}
	}
}
