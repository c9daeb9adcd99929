/*
 * Runs the My Space tab with three lists: the player's own levels from CusLevelMgr, history levels
 * and saved levels. The latter two are loaded through EditorLevelPanel.ClickHistory with types 2
 * and 1. It switches the toggles, the screens and the list panel shown. State buttons filter the
 * own list and the tag panel filters the other list. Only while the saved list is shown does it
 * listen for collect changes, adding or removing widgets as levels are collected or dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using Proto;
using Utility;

public class MySpacePanel : LevelSpaceBasic
{
    public ToggleGurop myToggleGurop;
	public ToggleGurop myStateToggleGurop;
	public GameObject myLevelScreen;
	public GameObject otheLevelScreen;


	public List<UITweener> buttonTweens = new List<UITweener>();
	EditorLevelPanel.MoreLevelInfo currLevelInfo;
	public override void ShowSpace ()
	{
		Debug.Log("MySpacePanel");
		gameObject.SetActive(true);
		ClickMyLevel();

		tagPanel.callBack = LevelTag;

		// Button tweens play only while isOpenButtonTween is set, and the flag is cleared here.
		if(isOpenButtonTween){
			isOpenButtonTween = false;
			TweenerTools.Instance.OpenTween(null,buttonTweens,true,true);
		}
	}

	public override void CloaseSpace ()
	{
		gameObject.SetActive(false);
	}

	void ShowMyLevelScreen(){
		myLevelScreen.SetActive(true);
		otheLevelScreen.SetActive(false);
	}

	void ShowOtheLevelScreen(){
		myLevelScreen.SetActive(false);
		otheLevelScreen.SetActive(true);
	}

	public void ClickMyLevel(){
		// The own and history lists drop the collect listener; only EnshrineLevel subscribes.
		EventManager.Instance.RemoveEventListener(EventID.CusLevelCollectAlter,CusLevelCollectAlter);
		maniInterface.ShowMyLevelListPanel(CusLevelMgr.Instance.allMySpaceLevelSaveInfo.levelInfos);
		LevelStateAll();
		ShowMyLevelScreen();
		// In myToggleGurop, index 1 is used for own levels, 2 for history and 3 for saved.
		myToggleGurop.SelectTc(1);
		myStateToggleGurop.SelectTc(1);
	}

	public void ClickHistory(){
		maniInterface.editorLevelPanel.ClickHistory(HistoryLevel,2);
	}

	void HistoryLevel (EditorLevelPanel.MoreLevelInfo mroeLevelInfo)
	{
		currLevelInfo = mroeLevelInfo;
		EventManager.Instance.RemoveEventListener(EventID.CusLevelCollectAlter,CusLevelCollectAlter);
		myToggleGurop.SelectTc(2);
		maniInterface.ShowOtherLevelListPanel(CusLevelMgr.Instance.allHistoryLevelSaveInfo.levelInfos);
		// Resets the tag filter to All; through the tag callback set in ShowSpace, LevelTag then
		// refreshes the list.
		tagPanel.SetTag(CusLevelSaveInfo.LevelTag.All, true);

		ShowOtheLevelScreen();
	}

	public void ClickEnshrine(){
		maniInterface.editorLevelPanel.ClickHistory(EnshrineLevel,1);
	}

	void EnshrineLevel (EditorLevelPanel.MoreLevelInfo mroeLevelInfo)
	{
		currLevelInfo = mroeLevelInfo;
		EventManager.Instance.RemoveEventListener(EventID.CusLevelCollectAlter,CusLevelCollectAlter);
		// Remove then add keeps a single subscription however often the list is opened.
		EventManager.Instance.AddEventListener(EventID.CusLevelCollectAlter,CusLevelCollectAlter);
		myToggleGurop.SelectTc(3);
		maniInterface.ShowOtherLevelListPanel(CusLevelMgr.Instance.allEnshrineLevelSaveInfo.levelInfos);
		tagPanel.SetTag(CusLevelSaveInfo.LevelTag.All, true);

		ShowOtheLevelScreen();
	}

	public override void MoreButton ()
	{
		// New entries are appended to the other list panel.
		maniInterface.editorLevelPanel.MoreButton((List<CusLevelSaveInfo> moreInfo)=>{
			maniInterface.otherLevelListPanel.AddMoreLevelInfo(moreInfo);
		});
	}
	
	public void OnDestroy ()
	{
		EventManager.Instance.RemoveEventListener(EventID.CusLevelCollectAlter,CusLevelCollectAlter);
	}
	
	void CusLevelCollectAlter (params object[] data)
	{
		// Collect changes are ignored while the tab is hidden.
		if(!gameObject.activeSelf)
			return;
		
		// The event data holds the collect flag first and the level second.
		bool isCollect = (bool)data[0];
		CusLevelSaveInfo cusLevel = (CusLevelSaveInfo)data[1];
		if(!isCollect){
			maniInterface.otherLevelListPanel.DeleteWidget();
		}else{
			maniInterface.otherLevelListPanel.ShowMyLevel(cusLevel);
		}
	}

	public override void StartCull (string cullName)
	{
		maniInterface.currShowListPanel.CullLevelWidget(cullName);
	}

	public override void CloasCull ()
	{
		maniInterface.currShowListPanel.CloseCullLevel();
	}

	public void LevelStateAll(){
		// Each state button sets the filter and then refreshes, so the list shows only that state.
		maniInterface.myLevelListPanel.screenLevelWidget= CusLevelSaveInfo.LevelStateType.All;
		maniInterface.myLevelListPanel.RefreshScreenLevelWidget();
	}

	public void LevelStateNoPass(){
		maniInterface.myLevelListPanel.screenLevelWidget= CusLevelSaveInfo.LevelStateType.NoPass;
		maniInterface.myLevelListPanel.RefreshScreenLevelWidget();
	}

	public void LevelStateIssue(){
		maniInterface.myLevelListPanel.screenLevelWidget= CusLevelSaveInfo.LevelStateType.Issue;
		maniInterface.myLevelListPanel.RefreshScreenLevelWidget();
	}

	public override void LevelTag (CusLevelSaveInfo.LevelTag levelTag)
	{
		maniInterface.otherLevelListPanel.levelTag = levelTag;
		maniInterface.otherLevelListPanel.RefreshScreenLevelWidget();
	}
}
