/*
 * Shows the result screen after a pass run of a custom level and publishes the level from there.
 * ShowGamePass stores the level and the given count, loads its big texture, picks an icon by level
 * type and prefills the name. SaveLevelData checks the name. When online, it sends a Copy of the
 * level carrying the chosen tag, count, name and description. On success, or when offline,
 * IssueLevelEnd writes those fields into the stored level, saves and ends the run. CloseGamePass
 * ends the run, and AnewStart ends it and then restarts it.
 */
using UnityEngine;
using Utility;

public class GamePass : MonoBehaviour
{
	public UITexture uitextrue;
	public GameObject awaitObj;
	public UIInput levelName;
	public UIInput levelIntro;
	public UISprite blockIcon;
	public UILabel blockCountLabel;
	public TagPanel tagPanel;

	int count;
	CusLevelSaveInfo saveInfo;
	CusLevelSaveInfo.LevelTag currTag;
	public void ShowGamePass (CusLevelSaveInfo data , int count)
	{
		// Each showing resets the tag to Leisure and routes tag clicks into currTag.
		tagPanel.SetTag(CusLevelSaveInfo.LevelTag.Leisure, true);
		currTag = CusLevelSaveInfo.LevelTag.Leisure;
		tagPanel.callBack = TagOnCilck;

		this.count = count;
		
		saveInfo = data;
		//显示关卡主题,通关金币，关卡名称，描述
		uitextrue.enabled = false;
		data.GetTexture(CusLevelMgr.TextureType.Big,(t2d)=>{
			uitextrue.enabled = true;
			uitextrue.mainTexture = t2d;
		} );
		gameObject.SetActive (true);

		TweenerTools.Instance.OpenTween(null,transform,true);

		#region 显示方块
		// A level type not listed below leaves the sprite name empty.
		string blockIconName = string.Empty;
		switch (data.levelData.LevelType) {
		case GlobalConfig.LevelType.Normal:
			blockIconName = "Icon_A";
			break;
		case GlobalConfig.LevelType.Sleep:
			blockIconName = "Icon_C";
			break;
		case GlobalConfig.LevelType.Light:
			blockIconName = "Icon_B";
			break;
		case GlobalConfig.LevelType.Balance:
			blockIconName = "Icon_D";
			break;
		case GlobalConfig.LevelType.Gravity:
			blockIconName = "Icon_E";
			break;
		}
		blockIcon.spriteName = blockIconName;
		// The same count is later written as GoldNum when publishing.
		blockCountLabel.text = count.ToString();
		#endregion

		levelName.defaultText = data.levelName;
		levelName.value = data.levelName;
	}

	public void CloseGamePass ()
	{
		TweenerTools.Instance.CloseTween(()=>{
			CustomEditorLevelManager.instance.currRunType.EndRun();
			gameObject.SetActive(false);                   
		},transform);
	}

	public void AnewStart ()
	{
		CustomEditorLevelManager.instance.currRunType.EndRun ();
		// As EditorLevelCtrl.Replay, the next run starts in a timer callback, once the ended run's
		// level and camera are destroyed (at the end of the frame).
		Singleton<TimerManager>.Instance.AddTimer(0.01f, () => {
			CustomEditorLevelManager.instance.AlaterRunType (CustomEditorLevelManager.RunLevelType.Pass, CustomEditorLevelManager.instance.cusLevelInfo);
		}, Timer.TimerType.Suspendable, 1u);
		gameObject.SetActive (false);
	}

	public void SaveLevelData ()
	{
		// Rejects an empty name or one equal to the localized text of id 1007055.
		if(levelName.value == string.Empty || levelName.value.Equals(RTDataManager.Instance.GetLanguageTxtById(1007055))){
			BubblingHintPanel.ShowBubbilingHint(RTDataManager.Instance.GetLanguageTxtById(1005019));
			return;
		}

		if (PlayerMgr.Instance.isInternet) {
			saveInfo.SerializeLeveLevelData ();
			// The request is built on the result of Copy with the publish fields set there;
			// saveInfo itself gets them only in IssueLevelEnd.
			CusLevelSaveInfo cusLevel = saveInfo.Copy ();
			cusLevel.levelTag = currTag;
			cusLevel.levelData.GoldNum = count;
			cusLevel.levelName = levelName.value;
			cusLevel.levelStory = levelIntro.value;
			NetworkSendManager.Instance.SendIssueLevel (cusLevel, (respon) => {
				// On any other result nothing happens and the panel stays open.
				if (respon.resultCode == (int)GlobalConfig.protocolResult.Success) {
					IssueLevelEnd ();
				} 
			});
		} else {
			IssueLevelEnd ();
		}
	}

	/// <summary>
	/// Marks the level issued, stores the publish fields, fills an empty description with "....",
	/// notifies listeners (which put the published entry into My Space) and then saves before
	/// ending the run.
	/// </summary>
	void IssueLevelEnd(){
		saveInfo.levelStateType = CusLevelSaveInfo.LevelStateType.Issue;
		saveInfo.levelData.GoldNum = count;
		saveInfo.levelName = levelName.value;
		saveInfo.levelStory = levelIntro.value;
		saveInfo.levelTag = currTag;
		if(saveInfo.levelStory == null || saveInfo.levelStory == string.Empty){
			saveInfo.levelStory = "....";
		}
		// Clears the description field for the next publish.
		levelIntro.value = string.Empty;
		
		EventManager.Instance.DispatchEvent (EventID.CusLevelInfoAlter, saveInfo);
		
		CusLevelMgr.Instance.SaveLevelData ();
		CustomEditorLevelManager.instance.currRunType.EndRun ();
		gameObject.SetActive (false);
	}

	public void TagOnCilck (CusLevelSaveInfo.LevelTag levelTag)
	{
		currTag = levelTag;
	}
}
