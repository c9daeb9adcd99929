/*
 * Shows a popup offering one reward for watching a video ad and grants it once the server accepts
 * the claim. OpenAdsRewardPanel loads the panel and passes the type, level id and callback to
 * ShowPanel. SeeAds then plays the video, or claims straight away for players with ads removed.
 * Reward applies the gain, and CloseAds destroys the panel and reports the outcome.
 */
using UnityEngine;
using Utility;
using Proto;
using System;

public class AdsRewardPanel : UIPanelDecorator
{
	/// <summary>
	/// 宝石视频 
	/// </summary>
    public GameObject coinObj;
	/// <summary>
	/// 体力视频 
	/// </summary>
	public GameObject vitObj;
	/// <summary>
	/// 提示视频 
	/// </summary>
	public GameObject hitObj;
	/// <summary>
	/// LevelAdsRewardType value that both ShowPanel and Reward switch on; any other value shows
	/// nothing and grants nothing.
	/// </summary>
	private int rewardType;
	private Action<bool> callBack;
	private bool isReward;
	private string levelId;
	public static void OpenAdsRewardPanel(int rewardType,string levelId,Action<bool> callBack)
	{
		SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle("AdsRewardPanel", PanelOpenType.PopUp, false, delegate(UIPanelDecorator upd)
		{
			SingletonMonoBehaviour<UIManager>.Instance.OpenUICamareEvent();
		
			AdsRewardPanel arp = upd as AdsRewardPanel;
	
			arp.ShowPanel(rewardType,levelId, callBack);
		});
	}

	public void ShowPanel(int rewardType,string levelId, Action<bool> callBack)
	{   
		// Cleared on each show, so the callback reports false unless a video succeeded or a reward
		// was granted.
		isReward = false;
		this.callBack = callBack;
		this.rewardType = rewardType;
		this.levelId = levelId;
		switch (rewardType)
		{
			case (int)GlobalConfig.LevelAdsRewardType.Stamina:
				vitObj.SetActive(true);
			break;
			case (int)GlobalConfig.LevelAdsRewardType.Hit:
				hitObj.SetActive(true);
			break;
			case (int)GlobalConfig.LevelAdsRewardType.Coin:
				coinObj.SetActive(true);
			break;
		}
	}
	public void SeeAds()
	{
		if(!GameSaveManager.Instance.gameData.noAD)//不去广告
		{
			if(Singleton<ADSManager>.Instance.AdReady(ADSType.vit))
			{
				
				Singleton<ADSManager>.Instance.ShowVideoAD(ADSType.vit, delegate(bool isOk)
				{
					if (isOk) {
						isReward = true;
						Singleton<NetworkSendManager>.Instance.SendAdsReward(levelId, delegate(ProtoResponseBasic pro) {
							if (pro.resultCode == (int)ResultCode.Succeed) {
								Reward();
							}
							
						});
					}
					// Runs as soon as the video result arrives, without waiting for the server
					// reply, so a successful video already reports true.
					CloseAds();
				});
			}
			else
			{
				CloseAds();
			}
		}
		else
		{
			Singleton<NetworkSendManager>.Instance.SendAdsReward(levelId, delegate(ProtoResponseBasic pro) {
				if (pro.resultCode == (int)ResultCode.Succeed)
				{
					Reward();
				}
				CloseAds();
			});
			
		}
	}

	void Reward()
	{
		// Grants one stamina, one hint or 100 gold; SomethingChanged then lets PNLevel refresh its
		// hint label.
		switch (rewardType)
		{
			case (int)GlobalConfig.LevelAdsRewardType.Stamina:
				Singleton<PlayerMgr>.Instance.StaminaMgr.AddStamina(1);
			break;
			case (int)GlobalConfig.LevelAdsRewardType.Hit:
				GameSaveManager.Instance.gameData.hintCount ++;
			break;
			case (int)GlobalConfig.LevelAdsRewardType.Coin:
				Singleton<PlayerMgr>.Instance.GoldMgr.AddGold(100);
			break;
		}
		isReward = true;
		BubblingHintPanel.ShowBubbilingHint(3002009);
		Singleton<EventManager>.Instance.DispatchEvent(EventID.SomethingChanged);
	}

	public void CloseAds()
	{
		SingletonMonoBehaviour<UIManager>.Instance.HidePanel(this, PanelHideType.Destroy);
		callBack(isReward);
	}
}
