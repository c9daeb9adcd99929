/*
 * Shows the details of one user-made level and runs its delete, challenge and edit actions.
 * ShowDeta stores the level, opens the panel with a tween, registers CloseUI with the back-key
 * controller and loads the level's large texture asynchronously. An event listener re-runs
 * ShowDeta when an alteration event arrives for the same level. Each action branches on
 * PlayerMgr.Instance.isInternet: online it goes through network requests, offline through local
 * data. Closing tweens the object inactive.
 */
using Proto;
using System.Collections.Generic;
using UnityEngine;
using Utility;

public class CusLevelDetailedBasic : MonoBehaviour
{
    public UILabel levelName;
    public UILabel alterTime;
    public UITexture icon;
    public Transform tweenObjcet;
	
    /// <summary>
    /// Null until ShowDeta runs; every action method reads it and assumes ShowDeta has already been
    /// called.
    /// </summary>
    protected CusLevelSaveInfo levelInfo;
    protected Texture2D t2d;
    protected bool isTexEnable;
    /// <summary>
    /// Set in OnDestroy so the asynchronous texture callback can tell that the widget no longer
    /// exists.
    /// </summary>
    public bool isOnDestroy;

	protected EditorLevelPanel editorLevel;


    private EventDelegate ed;

    private void Awake()
    {
        // Paired with the removal in OnDestroy so a destroyed widget stops receiving alteration
        // events.
        EventManager.Instance.AddEventListener(EventID.CusLevelInfoAlter, CusLevelInfoAlter);
        editorLevel = UIManager.Instance.GetPanelDecorator<EditorLevelPanel>(true);
    }

    private void CusLevelInfoAlter(params object[] data)
    {
        // Events are ignored while no level has been shown or the widget is hidden.
        if (levelInfo == null || !gameObject.activeSelf)
        {
            return;
        }
        else
        {
            // The first event argument is cast to CusLevelSaveInfo and matched against the shown
            // level by GUID.
            CusLevelSaveInfo newSaveInfo = (CusLevelSaveInfo)data[0];
            if (newSaveInfo.levelGUID == levelInfo.levelGUID)
            {
                ShowDeta(newSaveInfo);
            }
        }
    }

    public void OnDestroy()
    {
        isOnDestroy = true;
        EventManager.Instance.RemoveEventListener(EventID.CusLevelInfoAlter, CusLevelInfoAlter);
    }

    /// <summary>
    /// widget 公用显示
    /// </summary>
    public virtual void ShowDeta(CusLevelSaveInfo levelInfo)
    {
        // Stays false until a non-null texture is applied in the load callback.
        isTexEnable = false;
        this.levelInfo = levelInfo;
        gameObject.SetActive(true);
        TweenerTools.Instance.OpenTween(() =>
		{
            AndroidReturnKeyCtrl.Instance.UniquePush(CloseUI);
            
			// The texture key is the level GUID with the enum name of TextureType.Big appended.
			CusLevelMgr.Instance.GetLocalText2d(levelInfo.levelGUID + CusLevelMgr.TextureType.Big.ToString(), (Texture2D texture) =>
            {
                //等待资源异步加载完，如果加载完成发现UI已经销毁的情况下就不处理
                if (isOnDestroy)
                {
                    return;
                }

                t2d = texture;
                if (texture == null)
                {
                    icon.gameObject.SetActive(false);
                    isTexEnable = false;
                }
                else
                {
                    icon.gameObject.SetActive(true);
                    icon.mainTexture = texture;
                Resources.UnloadUnusedAssets();
                    isTexEnable = true;
                }
            });
        }, tweenObjcet, true);

        AlaterLevelName(levelInfo.levelName);
        alterTime.text = levelInfo.alterTime;
        icon.gameObject.SetActive(false);
    }
    /// <summary>
    /// Asks for confirmation first; nothing is deleted if the player cancels.
    /// </summary>
    public void DelectLevel()
    {
		HintPanel.OpenHintPanel(1007027, (bool isOk) => 
		{
			if (isOk) {
				// Online, the widget is removed only after the server reports success; offline,
				// the deletion is queued with SyncDataManager and the widget is removed at once.
				if (PlayerMgr.Instance.isInternet) {
                    NetworkSendManager.Instance.SendDeleteLevel(levelInfo.levelGUID, (ProtoResponseBasic respon) =>
                    {
						if (respon.resultCode == (int)ResultCode.Succeed) {
							DeleteWidget();
						}
					});
				}
				else {
					SyncDataManager.Instance.SendBehavior(SyncData.BehaviorType.DeleteCusLevel, new List<object>() {levelInfo.levelGUID});
					DeleteWidget();
				}
			}
        }, 1005013, 1005014);
    }

    protected void DeserializationLevel(string json)
    {
        levelInfo.levelDataJson = json;
        levelInfo.Deserialization();
    }

    private void DeleteWidget()
	{
		// Removes the entry from the shown list and from the saved level list, then saves and
		// closes the panel.
		editorLevel.editorMainInter.currShowListPanel.DeleteWidget();
		CusLevelMgr.Instance.allMySpaceLevelSaveInfo.RemoveLevelInfo(levelInfo);
		CusLevelMgr.Instance.SaveLevelData();
		CloasDate();

	}
	    /// <summary>
    /// 挑战关卡
    /// </summary>
    public void ChallengeLevel()
    {
		if (PlayerMgr.Instance.isInternet) {
			// Play is blocked when stamina is zero or below, unless stamina has no limit.
			if (PlayerMgr.Instance.StaminaMgr.Stamina <= 0 &&!PlayerMgr.Instance.StaminaMgr.noConfine) {
				BubblingHintPanel.ShowBubbilingHint(1007051);
				return;
			}
			//下载api关卡
			NetworkSendManager.Instance.SendChallengeLevel(levelInfo.levelGUID, (ProtoResponseBasic response) => {
				if (response.resultCode == (int)ResultCode.Succeed) {
					string json = ((EChallengeLevelResponse)response).levelJsonData;//关卡数据
					// The gold count is kept across deserialization because the downloaded JSON
					// replaces levelData.
					int gold = levelInfo.levelData.GoldNum;
					levelInfo.levelDataJson = json;
					levelInfo.Deserialization();
					levelInfo.levelData.GoldNum = gold;
					LevelMgr.Instance.adsRewardType = ((EChallengeLevelResponse)response).adsRewardType;
                    ChallengeStart();
				} 
				else {
                    // A failed request shows the same hint as running out of stamina.
                    BubblingHintPanel.ShowBubbilingHint(1007051);
                }
			});
		} 
	}

	//编辑关卡
	public void CompileLevel()
	{
		if (PlayerMgr.Instance.isInternet) {
			NetworkSendManager.Instance.SendEPullLevelJson(levelInfo.levelGUID, (ProtoResponseBasic respon) =>
	        {
				if (respon.resultCode == (int)ResultCode.Succeed) {
					string json = ((EPullLevelJsonResponse)respon).levelJsonData;
					DeserializationLevel(json);
					editorLevel.editorMainInter.CaretLevel(levelInfo);
					gameObject.SetActive(false);
				}
            });
		}
		else {
			//从本地获取Json
			string levelJson = CusLevelMgr.Instance.cusLevelSaveData.GetLevelData(levelInfo.levelGUID);

			// Offline with no stored JSON, the editor receives levelInfo as it already is.
			if (levelJson != null)
			{
				levelInfo.levelDataJson = levelJson;
				levelInfo.Deserialization();
			}
			editorLevel.editorMainInter.CaretLevel(levelInfo);
			gameObject.SetActive(false);
		}
	}

	private void ChallengeStart()
	{
		CustomEditorLevelManager.instance.cusLevelInfo = levelInfo;
        // The waiting indicator stays up until the level-type switch calls back.
        UIManager.Instance.netWorkAwaitObj.ShowAwait();
		CustomEditorLevelManager.instance.AlaterLevelType(levelInfo.levelData.LevelType, delegate
		{
            UIManager.Instance.netWorkAwaitObj.CloasAwait();
            CustomEditorLevelManager.instance.AlaterRunType(CustomEditorLevelManager.RunLevelType.Challenge, levelInfo);
			gameObject.SetActive(false);
		});
	}
	protected void AlaterLevelName(string name)
	{
		// Writes the name both into the stored level info and onto the label.
		levelInfo.levelName = name;
		levelName.text = name;
	}

    /// <summary>
    /// 这是统一面板关闭功能
    /// </summary>
	public void CloasDate()
	{
		// Pops the back-key entry before running the close tween.
		AndroidReturnKeyCtrl.Instance.OnlyPop();
		CloseUI();
	}
    /// <summary>
    /// 关闭ui调用
    /// </summary>
	private void CloseUI()
	{
		TweenerTools.Instance.CloseTween(() =>
		{
			gameObject.SetActive(false);
		}, tweenObjcet);
	}
}
