/*
 * Holds the level tag chooser. The label shows the chosen tag's localized text, and the dropdown
 * object toggles open. A picked tag is stored and sent to whatever callback the owner installs.
 */
using UnityEngine;
using System;

public class TagPanel : MonoBehaviour
{
	public UILabel tagLabel;
	public GameObject tagPanelObj;
	public Action<CusLevelSaveInfo.LevelTag> callBack;
	public CusLevelSaveInfo.LevelTag currTag;
	public UIGrid tagGrid;
	public TagButtons[] tagButton;

	/// <summary>
	/// Tags not listed leave the label unchanged. The callback fires only when one is set and
	/// isCallBack is true; currTag is set only by OnClickTag.
	/// </summary>
	public void SetTag (CusLevelSaveInfo.LevelTag levelTag, bool isCallBack = true){
		switch (levelTag) {
		case CusLevelSaveInfo.LevelTag.All:
			tagLabel.text = RTDataManager.Instance.GetLanguageTxtById (1007082);
			break;
		case CusLevelSaveInfo.LevelTag.Leisure:
			tagLabel.text = RTDataManager.Instance.GetLanguageTxtById (1005075);
			break;
		case CusLevelSaveInfo.LevelTag.Brain:
			tagLabel.text = RTDataManager.Instance.GetLanguageTxtById (1005076);
			break;
		case CusLevelSaveInfo.LevelTag.Scenery:
			tagLabel.text = RTDataManager.Instance.GetLanguageTxtById (1005077);
			break;
		case CusLevelSaveInfo.LevelTag.Other:
			tagLabel.text = RTDataManager.Instance.GetLanguageTxtById (1005078);
			break;
		}
		if(callBack != null && isCallBack)
			callBack (levelTag);
	}
	
	public void ShowPanel(){
		tagPanelObj.SetActive (!tagPanelObj.activeSelf);

		// Only when a grid exists and the dropdown has just opened are the buttons refreshed and
		// the grid repositioned at once.
		if (tagGrid != null&&tagPanelObj.activeSelf) {
			for(int i = 0 ; i <tagButton.Length ; i ++){
				tagButton[i].ShowTagButton();
			}
			tagGrid.repositionNow = true;
			tagGrid.Reposition ();
		}
	}

	public void ClosePanel ()
	{
		tagPanelObj.SetActive (false);
	}

	public void OnClickTag (CusLevelSaveInfo.LevelTag levelTag)
	{
		currTag = levelTag;
		SetTag (levelTag, true);
		ClosePanel ();
	}
}
