/*
 * Fills and runs the level-complete screen. Switch(true) calls OnOpen, which resets buttons and
 * reward text and decides whether the ad reward button appears. It then shows the editor or story
 * layout with first-clear coins and picks the gold or silver star and effect. The buttons lead to
 * the next level or stage, a replay through UPDLevel, or AdsRewardPanel.
 */
using UnityEngine;
using Utility;
using static GlobalConfig;
using Excel2Json;

public class PNComplete : MonoBehaviour, IUIState 
{
	/// <summary>
	/// 编辑器 界面
	/// </summary>
	public GameObject eLevel;
	/// <summary>
	/// 故事界面  
	/// </summary>
	public GameObject sLevel;
	/// <summary>
	/// 喜欢界面
	/// </summary>
	public PP_LikeButton likeButton;
	public UILabel rewardCoinNum;
	public Transform buttonNext;
	public Transform buttonRetry;
	public Transform buttonBack;
	public Transform vitInfo;
	public Animator animator;

	public ParticleSystem perfectEft;//完美过关的特效

	public ParticleSystem starEft4Perfect;//完美过关的特效

	public ParticleSystem normalEft;//普通过关的特效

	public UISprite star;
	public UISprite coinIcon;
	public UIWidget topWidget;

	public Transform eftPos;

	public GameObject adsObj;

	Vector3 defButtonNextPos = new Vector3(105,-110,0);
	Vector3 defButtonRetryPos = new Vector3(-60,-110,0);
	Vector3 defButtonBackPos = new Vector3 (-800,-300,0);
	Vector3 defVitInfoPos = new Vector3(-551,448,0);

	bool beginTimer;
	float timer;

	IPoolObject curPoolObj;

	float eftTime = 1f;

	int[] normalRewardNum = new int[1];
	int[] perfectRewardNum = new int[1];

	/// <summary>
	/// 显示通关界面
	/// </summary>
	public void DisplayInfo()
	{
		Singleton<AndroidReturnKeyCtrl>.Instance.ClearReturnKeyEvent ();
		ResetStoyLevelInfo ();
		//看广告奖励
		if (Singleton<ADSManager>.Instance.AdReady (ADSType.blocks) || GameSaveManager.Instance.gameData.noAD) {
			if (Singleton<LevelMgr>.Instance.adsRewardType != 0) {
				adsObj.SetActive (true);
			} else {
				adsObj.SetActive (false);
			}
		} else {
			adsObj.SetActive (false);
		}

		if (LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl)
        {
            buttonBack.gameObject.SetActive(false) ;
            eLevel.SetActive(true);
            sLevel.SetActive(false);
			likeButton.ShowLikeButton();
			// The first reward's coins, as the story level's below.
			if (LevelLifeTime.Instance.levelCtrl.firstReward) {
				rewardCoinNum.text = (Singleton<LevelMgr>.Instance.curLevel.normalRewardAmount[0] + Singleton<LevelMgr>.Instance.curLevel.perfectRewardAmount[0]).ToString ();
			}

        }
        else
        {
            sLevel.SetActive(true);
			PlayCompleteUIAnim();

			if (LevelLifeTime.Instance.levelCtrl.firstReward) {

				normalRewardNum = Singleton<LevelMgr>.Instance.curLevel.normalRewardAmount;
				perfectRewardNum = Singleton<LevelMgr>.Instance.curLevel.perfectRewardAmount;
				// Only index 0 of each array is read: normalRewardAmount [20] and
				// perfectRewardAmount [10] show 30.
				int num = normalRewardNum[0] + perfectRewardNum[0];
				LevelConfig level = Singleton<LevelMgr>.Instance.curLevel;

				// The arrived reward is marked as taken during display, so the stage money icon
				// appears only on the first qualifying clear and later displays use the coin icon.
				if (level.arrivedReward != -1 && num != 0 && !Singleton<LevelMgr>.Instance.curUlevel.isGetArrivedReward) {
					Singleton<LevelMgr>.Instance.curUlevel.isGetArrivedReward = true;
					coinIcon.spriteName = "Icon_Stage_Money";
				} else {
					coinIcon.spriteName = "Icon_Coin";
				}

				rewardCoinNum.text = num.ToString ();
			} else {
				coinIcon.spriteName = "Icon_Coin";
			}

        }

		if (LevelLifeTime.Instance.levelCtrl.isPrefect) {

			star.spriteName = "Icon_Star_G";
			perfectEft.Play ();
			starEft4Perfect.Play ();
		} else {
			star.spriteName = "Icon_Star_S";
			normalEft.Play ();
		}
    }

	//下一关响应
	public void NextLevel(int levelID)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        Singleton<LevelMgr>.Instance.isReplay = false;

		if (LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl)
        {
            EditorExit();
            return;
        }
		int id = Singleton<LevelMgr>.Instance.curLevel.nextLevel;
        
        // A next level of -1 ends the stage: the next stage opens and play returns to the main
        // scene.
        if (id == -1)
		{//回章节选择
			Singleton<LevelMgr>.Instance.OpenNextStage ();
			UPDLevel.instance.BackMainScene ();
			Switch (false);
			UPDLevel.instance.pnLevel.ShowButtonAnim (false, null);
			UPDLevel.instance.pnLevel.ResetButtonAnim ();

        }
		else
		{
			Singleton<PlayerMgr>.Instance.StaminaMgr.CheckStaminaEnterLevel(id,()=>{
				// Disabled so a second tap cannot enter the level twice; ResetStoyLevelInfo
				// enables it again on the next display.
				buttonNext.GetComponent<BoxCollider>().enabled = false;
				Singleton<LevelMgr>.Instance.EnterLevel(id);
				Switch (false);
				UPDLevel.instance.pnLevel.ShowButtonAnim (false, null);
				UPDLevel.instance.pnLevel.ResetButtonAnim ();
			});
		}
		
	}

    public void EditorExit()
    {
        CustomEditorLevelManager.instance.currRunType.EndRun();
    }

	public void Replay()
	{
        UPDLevel.instance.RePlayLogic(this);		
	}

	void ResetStoyLevelInfo()
	{
		// Starts at 0 so levels without a first reward show no coins; positions return to their
		// defaults before the tweens replay from the start.
		rewardCoinNum.text = "0";
		buttonBack.localPosition = defButtonBackPos;
		vitInfo.localPosition = defVitInfoPos;
		vitInfo.GetComponent<UITweener>().ResetToBeginning();
		vitInfo.GetComponent<UITweener>().PlayForward();
		buttonRetry.GetComponent<BoxCollider>().enabled = true;
		buttonNext.GetComponent<BoxCollider>().enabled = true;
		buttonBack.GetComponent<BoxCollider>().enabled = true;
		buttonBack.gameObject.SetActive(true);
		buttonBack.GetComponent<UITweener>().ResetToBeginning();
		buttonBack.GetComponent<UITweener>().PlayForward();
	}
	
	public void OnOpen()
    {
        DisplayInfo();
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Victory2.ToString());
    }

	public void ShowAds()
	{
		// Editor levels are sent by their GUID, story levels by their numeric ID as text.
		string levelId = string.Empty;
		if (LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl)
		{
			levelId = CustomEditorLevelManager.instance.cusLevelInfo.levelGUID;
		}
		else
		{
			levelId = Singleton<LevelMgr>.Instance.curLevel.ID.ToString();
		}
		AdsRewardPanel.OpenAdsRewardPanel(Singleton<LevelMgr>.Instance.adsRewardType,levelId,(bool isOk)=>{
			if(isOk)
			{
				Singleton<LevelMgr>.Instance.adsRewardType = 0;
				adsObj.SetActive(false);
			}
		});
	}

	private void PlayCompleteUIAnim()
	{
        animator.enabled = true;
        // Switching to Temp and advancing one second makes the next Play start UI_Complete_Anima
        // afresh even if it was the current state.
        animator.Play("Temp");
        animator.Update(1);
        animator.Play("UI_Complete_Anima");

       

	}
	
    public void OnHided()
    {
		if(curPoolObj != null)
		{
			Singleton<ObjectPoolManager>.Instance.Recycle(curPoolObj);
		}
        // Both layout roots are hidden so DisplayInfo can turn on just the one it needs next time.
        eLevel.SetActive(false);
        sLevel.SetActive(false);
    }

    public void Switch(bool isOpen)
    {
        // Activated before OnOpen so its animator and particles can play.
        gameObject .SetActive(isOpen);

        if(isOpen)
        {
            OnOpen();
        }
        else
        {
            OnHided();
        }
    }
}
