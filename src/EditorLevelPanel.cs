/*
 * Hosts the editor's main interface and edit tool bar and switches between them. It also pages the
 * saved and history level lists from the server. MoreLevelInfo holds the paging state of one list.
 * ClickHistory sets currLevelInfo, which MoreButton and OtherLevelListPanel read, so a
 * ClickHistory must have completed before paging. FindMoreLevel requests entries starting at the
 * count already held in the list's CusLocalSaveInfo. It appends each result to that store and
 * hands the new ones to the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Proto;
using Utility;


public class EditorLevelPanel : UIPanelDecorator
{
    public EditorLevelModePanel editorLevelPanel;
	public BetaRunPanel betaRunPanel;
	public EditorMainInterfacePanel editorMainInter;

	bool isEraser;
	#region history
	/// <summary>
	/// Every assignment to currIndex counts as one request, so sendCount stays 0 until a first page
	/// has arrived.
	/// </summary>
	public class MoreLevelInfo{
		public int sendCount;
		int m_currIndex;

		public int currIndex{
			get{
				return m_currIndex;
			}
			set{
				sendCount ++;
				m_currIndex = value;
			}
		}
		public int levelType;
		public CusLocalSaveInfo cusLocalInfo;

		/// <summary>
		/// Assumes each request returns up to findLevelMaxCount entries, so more can exist only if
		/// the stored count has reached that size times the requests made. With a size of 10 and 2
		/// requests, 20 stored means more, 15 does not.
		/// </summary>
		public bool IsOwnMore(){
			int maxCount = RTDataManager.Instance.constant.findLevelMaxCount * sendCount;
			if(currIndex < maxCount)
				return false;
			return true;
		}
	}
	public MoreLevelInfo collectLevel;
	public MoreLevelInfo historyLevel;
	
	public static void OpenEditorLevelPanel (Action<EditorLevelPanel> callBack)
	{
		SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle ("EditorLevelPanel", PanelOpenType.PopUp, false, (upd) => {
			if (callBack != null)
				callBack ((EditorLevelPanel)upd);
		});
	}

	protected override void Init ()
	{
		ShowEditorMainInter ();

		// A null or empty player name opens the name input panel.
		if (PlayerMgr.Instance.playerName == null || PlayerMgr.Instance.playerName == string.Empty) {
			PlayerNameInputPanel.OpenPlayerNameInputPanel();
        }
	}

	public void ShowEditorMainInter ()
	{
		editorLevelPanel.CloasePanel ();
		editorLevelPanel.newLevelPanel.gameObject.SetActive (false);
		editorMainInter.ShowMainInterPanel ();
	}

	public void ShowEditorLevelPanel ()
	{
		editorMainInter.ClosePanel ();
		editorLevelPanel.OpenPanel ();
	}

	public void ExitBetaRun ()
	{
		AndroidReturnKeyCtrl.Instance.OnlyPop();
		CustomEditorLevelManager.instance.currRunType.EndRun ();
	}
	public MoreLevelInfo currLevelInfo;
	/// <summary>
	/// Type 1 is saved levels, any other type is history. Until a first page has come for it, a call
	/// resets its local store and fetches the first page; later calls reuse the cached info without
	/// a request.
	/// </summary>
	public void ClickHistory(Action<MoreLevelInfo> callBack,int type){
		if(!PlayerMgr.Instance.isInternet){
			BubblingHintPanel.ShowBubbilingHint(RTDataManager.Instance.GetLanguageTxtById(1007070));
			return;
		}

		MoreLevelInfo levelInfo = null;
		bool isFind = false;
		if(type == 1){
			// A list whose first fetch never completed (sendCount still 0) is rebuilt, which
			// clears the store it shares with CusLevelMgr.
			if (collectLevel == null || collectLevel.sendCount == 0) {
				collectLevel = new MoreLevelInfo();
				collectLevel.levelType = 1;
				CusLevelMgr.Instance.allEnshrineLevelSaveInfo = new CusLocalSaveInfo();
				collectLevel.cusLocalInfo = CusLevelMgr.Instance.allEnshrineLevelSaveInfo;
				isFind = true;
			}
			levelInfo = collectLevel;
		}else{
			if (historyLevel == null || historyLevel.sendCount == 0) {
				historyLevel = new MoreLevelInfo();
				historyLevel.levelType = type;
				CusLevelMgr.Instance.allHistoryLevelSaveInfo = new CusLocalSaveInfo();
				historyLevel.cusLocalInfo = CusLevelMgr.Instance.allHistoryLevelSaveInfo;
				isFind = true;
			}
			levelInfo = historyLevel;
		}

		if(isFind){
			FindMoreLevel(levelInfo,(cusLevelInfo)=>{
				// The first page's size becomes currIndex, and the setter raises sendCount to 1.
				levelInfo.currIndex = cusLevelInfo.Count;
				currLevelInfo = levelInfo;
				callBack(levelInfo);
			});
		}else{
			// A list already loaded is answered at once, with no request.
			callBack(levelInfo);
			currLevelInfo = levelInfo;
		}
	}

	/// <summary>
	/// Does nothing before a list has been loaded or when the current list reports no more.
	/// currIndex is set from the total stored count after the fetch.
	/// </summary>
	public void MoreButton(Action<List<CusLevelSaveInfo>> callBack){
		if(currLevelInfo == null || !currLevelInfo.IsOwnMore()){
			return;
		}

		FindMoreLevel(currLevelInfo,(moreInfo)=>{
			// After the append, currIndex equals the whole stored count.
			currLevelInfo.currIndex = currLevelInfo.cusLocalInfo.levelInfos.Count;
			callBack(moreInfo);
			editorMainInter.otherLevelListPanel.SetMoreLabel(currLevelInfo.IsOwnMore());
		});
	}

	void FindMoreLevel (MoreLevelInfo moreInfo, Action<List<CusLevelSaveInfo>> callBack)
	{
		// The offset is the number of entries already stored, so each request continues where the
		// last one ended.
		NetworkSendManager.Instance.SendEFindMySpaceMoreLevel (moreInfo.levelType , moreInfo.cusLocalInfo.levelInfos.Count, (proto) => {
			// On any other result code the callback is not called, so the caller's list and More
			// label stay as they were.
			if (proto.resultCode == (int)ResultCode.Succeed) {
				EFindMySpaceMoreLevelResponse response = (EFindMySpaceMoreLevelResponse)proto;
				List<CusLevelSaveInfo> cusLevelInfo = new List<CusLevelSaveInfo>();
				for(int i = 0 ; i < response.levelData.Count ; i ++){
					CusLevelSaveInfo cusLevel = CusLevelMgr.Instance.InitCusLevelSaveInfo(response.levelData[i],false);
					cusLevelInfo.Add(cusLevel);
					moreInfo.cusLocalInfo.AddLevelInfo(cusLevel,false);
				}
				if(callBack != null)
					callBack(cusLevelInfo);
			}
		});
	}
	#endregion
}
