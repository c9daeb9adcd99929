/*
 * Drives the panel shown before a level starts. It shows the level info and then takes one of two
 * paths. On a replay it starts the level at once. Otherwise it shows the arrived reward, then
 * either the rating prompt or the begin animation. Claiming the reward goes through the network
 * when online. Offline it records a behavior and treats the claim as a success. A success adds the
 * gold and marks the reward taken, and the level then starts after 0.2 seconds. LevelStart closes
 * the UI camera, hides this panel and hands control to the level controller.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;


public class PNStart : MonoBehaviour, IUIState
{
	public UISprite chapterIcon;
	public UILabel  chapterName;
	public UILabel  levelID;
	public LevelBeginUI beginUI;

	public GameObject btnBegin;
	public GameObject arrivedRewardInfo;
	public UILabel rewardNum;

	public GameObject line;
	public UILabel storyText;
	public UILabel passCount;
	public UISprite chapterBlock;

	private EventDelegate eventDele;
	

	public void StartDispaly()
	{
		Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion (AudionClipName.ScrollOpen_2.ToString());

		UPDLevel.instance.ShowLevelInfo(levelID,chapterName,passCount,storyText,chapterIcon,chapterBlock,line);

		// A replay skips the reward and the rating prompt entirely.
		if(Utility.Singleton<LevelMgr>.Instance.isReplay)
		{
			LevelStart();
			Switch(false);
			return;
		}

		SetArrivedRewardInfo();
		beginUI.Reset();
		
		// While the rating prompt is up, the begin animation waits; PNSuggest.OnHided plays it
		// when the prompt closes.
		if(Utility.Singleton<RatingEliciting>.Instance.IsShow())
		{
			UPDLevel.instance.pNSuggest.Switch(true);
		}
		else
		{
			beginUI.ShowBeginAnim();
		}
	}

	private void SetArrivedRewardInfo()
	{
		if(LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl)
		{
			arrivedRewardInfo.SetActive(false);
			btnBegin.SetActive(true);
			return;
		}
		Excel2Json.LevelConfig levelConfig = LevelMgr.Instance.curLevel;

		// An arrivedReward of -1 means the level has none. While an unclaimed reward shows, the
		// begin button is hidden, so the player must claim the reward to reach the level.
		if(levelConfig.arrivedReward != -1 && !LevelMgr.Instance.curUlevel.isGetArrivedReward)
		{
			arrivedRewardInfo.SetActive(true);
			btnBegin.SetActive(false);
			rewardNum.text = levelConfig.arrivedReward.ToString();
		}
		else
		{
			arrivedRewardInfo.SetActive(false);
			btnBegin.SetActive(true);
		}
	}

	public void OnClickGet()
	{
		if(PlayerMgr.Instance.isInternet)
		{
			NetworkSendManager.Instance.SendGetArrivedReward(LevelMgr.Instance.curLevel.ID,GetRewardSucceed);	
		}
		else {
		SyncDataManager.Instance.SendBehavior(SyncData.BehaviorType.GetLevelAward, new System.Collections.Generic.List<object>()
		{
		LevelMgr.Instance.curLevel.ID
		});
		// A success response is built locally so the offline path runs the same gold and flag
		// logic.
		GetRewardSucceed(new Proto.ProtoResponseBasic(){resultCode = (int)GlobalConfig.protocolResult.Success});
		}

		
	}

	void GetRewardSucceed(Proto.ProtoResponseBasic reponse)
	{
		if(reponse.resultCode == (int)GlobalConfig.protocolResult.Success)
		{
			// The gold amount is read back from the label set in SetArrivedRewardInfo, so that
			// label must hold integer text or int.Parse throws.
			int goldNum = int.Parse(rewardNum.text);
			PlayerMgr.Instance.GoldMgr.AddGold(goldNum);
			
			LevelMgr.Instance.curUlevel.isGetArrivedReward = true;
		}
		else
		{
			Debug.LogError(reponse.resultCode);
		}
		// The level starts after the delay whatever the result code, so a failed claim still leads
		// into play.
		StartCoroutine(delay());
	}

	public void BeginGame()
	{
		LevelStart();
	}
	
	
	IEnumerator delay()
	{
		yield return new WaitForSeconds(0.2f);
		BeginGame();
	}




	void LevelStart()
	{
		Debug.Log(LevelMgr.Instance.curLevel.ID);


		Utility.SingletonMonoBehaviour<Utility.UIManager>.Instance.CloseUICamareEvent();
		UPDLevel.instance.pnStart.gameObject.SetActive(false);
		LevelLifeTime.Instance.levelCtrl.LevelStart();
	}
	
	
	void OnTwMyPanAlpOut()
	{
		Switch(false);	
	}
	
	void OnTwMyPanAlpIn()
	{
	}


	public void OnOpen()
	{
		StartDispaly();
	}
	
	

	public void OnHided(){
	
	}

	public void Switch(bool isOpen)
	{
		gameObject.SetActive(isOpen);
		if (isOpen)
			OnOpen();
		else
			OnHided();
	}
}
