/*
 * Drives the main menu panel: opening and closing it, the login flow on tap, and routing between
 * the stage, chapter and settings frames. Tap2Continue checks permissions and network, then either
 * logs in with the locally saved sync data or falls back to OffLineGame; both paths end in
 * EnterNext, which marks the login done and either starts a guide level or activates the main
 * scene. A successful login overwrites local progress with the server's player data, re-uploads
 * level screenshots under new names and switches to the server's player GUID. PlayerMgr's GUID is
 * swapped temporarily during the request and the uploads, so the order of those assignments
 * matters.
 */
using Excel2Json;
using Proto;
using SyncData;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utility;
using DG.Tweening;
public class UDPMain :UIPanelDecorator {

    /// <summary>
    /// 测试
    /// </summary>
    public  UILabel tempFBID;
    public UIMainSettting settingFrame;
    /// <summary>
    /// 不涉及逻辑运算,只控制简单的ui
    /// </summary>
    public MainUIControl mainUIControl;

    public ChooseStage stage;         //分阶段Frame
    public ChooseChapter levelLst;    //关卡Chapter选择Frame

    /// <summary>
    /// 欢迎文本
    /// </summary>
    public GameObject welcomeTip;

    /// <summary>
    /// 登录测试按钮
    /// </summary>
    public GameObject testObj;
    public BoxCollider bgBtnCol;

    public UISprite blackBG;
    /// <summary>
    /// Opens the panel as standalone and passes the created decorator, cast to UDPMain, to the
    /// optional callback; closing destroys the panel by name.
    /// </summary>
    public static void PanelSwitch(bool isOpen,Action<UDPMain> callBack=null) {
        if (isOpen)
        {
            SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle ("PN_Main", PanelOpenType.StandAlone, false,(pd) => {
                if (callBack != null)
                    callBack((UDPMain)pd);            
            });
        }
        else {
			SingletonMonoBehaviour<UIManager>.Instance.HidePanel ("PN_Main", PanelHideType.Destroy);
        }
        Debug.Log(SingletonMonoBehaviour<ChangeSceneController>.Instance.destScene);
    }

    //加载进行到进度条才调用
    public void ResetMainScene2Start() {
        // Restores the welcome tip and background collider that disWelTxt turns off, bringing back
        // the tap-to-start state.
        welcomeTip.gameObject.SetActive(true);
        bgBtnCol.enabled = true;
        mainUIControl.ResetMainUI2Start();
    }

    protected override void OnOpen()
    {
        // When a login already happened, opening skips the welcome state and goes straight to the
        // main scene.
        if (SingletonMonoBehaviour<GameMgr>.Instance.isLogin)
        {
            Debug.Log("已经登录过.");
            ActiveMainScene();
        }
    }

    //加载了自定义关卡数据
    public void LoadCusLevel() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        // Online, the level scene is entered only after the request succeeds; a failed answer does
        // nothing. UI events are blocked before the scene switch in both branches.
        if (Singleton<PlayerMgr>.Instance.isInternet)
        {
            Singleton<NetworkSendManager>.Instance.SendMySpace((ProtoResponseBasic respon) => {
                if (respon.resultCode == (int)ResultCode.Succeed)
                {
                    Singleton<CusLevelMgr>.Instance.InitLevel((EMySpaceResponse)respon);
					UICamera.ignoreAllEvents = true;
                    SingletonMonoBehaviour<ChangeSceneController>.Instance.SwitchScene(BaseScene.SceneId.rlevel);
                }
            });
        }
        else {
            // Offline, levels are initialised without server data.
            Singleton<CusLevelMgr>.Instance.InitLevel();
			UICamera.ignoreAllEvents = true;
            SingletonMonoBehaviour<ChangeSceneController>.Instance.SwitchScene(BaseScene.SceneId.rlevel);
        }

    }

    //进入游戏
    public void EnterGame() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        //初始化数据
        stage.OpenFrame();
    }

    //按stageId 设置Chapter选择界面
    public void OpenChapterChooseFrame(int stageId) {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        levelLst.OpenFrame();
        levelLst.Init(stageId);        
    }

    //从关卡返回到游戏阶段界面并打开
    public void BackStageFrame() {
        stage.OpenFrame();
    }

    //删除存档数据

    public void DeleteSave()
    {
        // Removes the save, flags first-run and clears the level, stage, user-level and stamina
        // data before InitData rebuilds the runtime data.
        GameSaveManager.Instance.DeleteSave();
        SingletonMonoBehaviour<GameMgr>.Instance.isFirst = true;

        Singleton<RTDataManager>.Instance.GD_Level.Clear();
        Singleton<RTDataManager>.Instance.GD_Stage.Clear();
        Singleton<RTDataManager>.Instance.UD_Level.Clear();
        Singleton<PlayerMgr>.Instance.StaminaMgr.ClearStamina();
        Singleton<RTDataManager>.Instance.InitData();
    }

    //打开设置界面
    public void OnClickSetting()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        settingFrame.ShowSettingInfo(true);
        settingFrame.OpenFrame();
    }

    //关闭设置界面
    public void CloseSettingFrame()
    {
        settingFrame.CloseFrame();
    }

    //关闭主界面

    public void HideMainUI()
    {
        mainUIControl.SetMainUIActive(false);
    }

    public void BackMainFrame()
    {
        // Pops one back-key entry, then closes the stage frame.
        Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop ();
        stage.CloseFrame();
    }

    public void FromLevelShowChooseFrame() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        // Reopens the chapter list for the stage currently held by LevelMgr.
        OpenChapterChooseFrame(Singleton<LevelMgr>.Instance.curStage.ID);
    }

    //进入选择章节消息分发
    public void Tap2Continue()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        //先确认有没有开启配置.            
        if (!SingletonMonoBehaviour<GameMgr>.Instance.IsPermissionOpen())
        {
            Debug.Log("等待权限开启");
            // Returns without logging in; a later tap runs the whole check again.
            return;
        }

        // The GUID saved in local settings becomes current, and lastPlayerGUID keeps it so every
        // answer path can restore it.
        Singleton<PlayerMgr>.Instance.playerGUID = GameSaveManager.Instance.localSettingData.playerGUID;
        Debug.Log(Singleton<PlayerMgr>.Instance.playerGUID);

        // Loaded before the branch; it is either serialised into the login request or emptied when
        // the clock check fails.
        SyncGameData syncGame = Singleton<SyncDataManager>.Instance.LoadSyncData();
        string lastPlayerGUID = Singleton<PlayerMgr>.Instance.playerGUID;
		// Both real reachability and the configured online flag are needed; otherwise the game
		// continues offline.
		if (Application.internetReachability != NetworkReachability.NotReachable
             && Singleton<GameConfigManager>.Instance.isOnline)//已经连接网络 
			{
            bool isTimeLegal = Singleton<SystemTime>.Instance.GetTimeLegal();
            // An illegal device time discards pending sync behaviours, saves the emptied data and
            // stops here without the offline fallback.
            if (!isTimeLegal)
            {
                BubblingHintPanel.ShowBubbilingHint(1005067);
                syncGame.syncBehavior.Clear();
                Debug.LogError("时间不合法" + Singleton<PlayerMgr>.Instance.playerGUID);
                Singleton<SystemTime>.Instance.CloseTimeError();
                Singleton<SyncDataManager>.Instance.SaveData();
                return;
            }
                string json = JsonUtility.ToJson(syncGame);
                // Any GUID that contains "None" is sent as exactly "None" for this request; the
                // real value is put back whatever the answer.
                if (Singleton<PlayerMgr>.Instance.playerGUID.IndexOf("None")>=0)
                {
                    Singleton<PlayerMgr>.Instance.playerGUID = "None";
                }
                Debug.Log(json);
                // The first callback handles a server answer; the second restores the GUID and
                // falls back to offline play.
                Singleton<NetworkSendManager>.Instance.SendLogin(json, (ProtoResponseBasic response) => {
                    Debug.Log((ResultCode)response.resultCode);
                    if (response.resultCode == (int)ResultCode.Succeed)
                    {
                        // Undoes the "None" substitution before any login data is applied.
                        Singleton<PlayerMgr>.Instance.playerGUID = lastPlayerGUID;
                        Singleton<PlayerMgr>.Instance.isInternet = true;
                        Singleton<SystemTime>.Instance.isOnLile = true;
                        Singleton<SystemTime>.Instance.OpenTime();
                        // The server's GUID is saved to settings at once, while PlayerMgr keeps
                        // the old GUID until the uploads below are done.
                        GameSaveManager.Instance.localSettingData.playerGUID = response.playerGUID;
                        GameSaveManager.Instance.SaveSetting();
                        PlayerData playerData = ((LoginResponse)response).playerData;

                        //测试消息
                        Singleton<PlayerMgr>.Instance.fbUserId = playerData.fbId;
                        this.tempFBID.text = playerData.fbId;

                        // Scaled down by 1000 before storing, e.g. 1500000 becomes 1500.
                        Singleton<SystemTime>.Instance.systemCurrTime = playerData.systemCurrTime / 1000;
                        // Runtime data is rebuilt first, and the server's values below are then
                        // written over it.
                        Singleton<RTDataManager>.Instance.InitData();

                        Singleton<PlayerMgr>.Instance.myCollectLevel = playerData.myCollectLevel;
                        Singleton<PlayerMgr>.Instance.playerName = playerData.playerName;
                        Singleton<PlayerMgr>.Instance.myLikeLevel = playerData.myLikeLevel;
                        for (int i = 0; i < playerData.ownSkin.Count; i++)
                        {
                            Singleton<PlayerMgr>.Instance.playerItemMar.AddSkin(playerData.ownSkin[i]);
                        }

                        Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin = Singleton<ConfigDataManager>.Instance.GetConfigData<LevelSkinConfig>(playerData.playerSkinId);

                        GameSaveManager.Instance.gameData.hintCount = playerData.hintCount;

                        GameSaveManager.Instance.gameData.noAD = playerData.isAdsRemove;
                        GameSaveManager.Instance.gameData.ShopCoolingTimeList = playerData.shopCoolingTime;

                        // User-level progress is replaced by the server's passed story levels
                        // rather than merged.
                        Singleton<RTDataManager>.Instance.UD_Level.Clear();
                        foreach (StoryLevelData storyLevel in playerData.passStoryLevel)
                        {
                            ULevel ulevel = new ULevel();
                            ulevel.id = storyLevel.levelID;
                            // levelState is shifted down by one to fit TrophyType, e.g. a state of
                            // 1 becomes trophy value 0.
                            ulevel.curTrophy = (GlobalConfig.TrophyType)storyLevel.levelState - 1;
                            ulevel.useBlock = storyLevel.passGrade;
                            ulevel.isGetArrivedReward = storyLevel.isGetArrivedReward;
                            Singleton<RTDataManager>.Instance.UD_Level.Add(ulevel.id, ulevel);
                        }
                        // Appends to whatever the recent list already holds.
                        Singleton<PlayerMgr>.Instance.recentlyLevelInfo.AddRange(playerData.recentlyLevel);
                        // A positive unlimited-stamina time wins and is divided by 1000f, e.g.
                        // 90000 gives 90; otherwise stamina restarts from the saved value and last
                        // stamina time.
                        if (playerData.infiniteVitSurplusTime > 0)
                        {
                            Singleton<PlayerMgr>.Instance.StaminaMgr.StaminaNoConfine(playerData.infiniteVitSurplusTime / 1000f);                               
                        }
                        else {
                            Singleton<PlayerMgr>.Instance.StaminaMgr.StartSet(playerData.vit, playerData.lastStaminaTime);
                        }                        
                        Singleton<PlayerMgr>.Instance.GoldMgr.SetGold(playerData.coins);
                        
                        // Called while PlayerMgr still holds the old GUID; the method itself sets
                        // the new GUID before returning.
                        UploadingLevelTexture(syncGame, playerData.syncData, response.playerGUID, lastPlayerGUID);

                        // Local sync data is closed once the login has sent it.
                        Singleton<SyncDataManager>.Instance.CloseAllData();
                        //改变玩家GUID 重新设置
                        Singleton<PlayerMgr>.Instance.playerGUID = response.playerGUID;

                        Singleton<PlayerMgr>.Instance.useFacebookLogin = true;
                        GameSaveManager.Instance.SaveGameData();
                        Singleton<RatingEliciting>.Instance.Init();
                        this.EnterNext();
                        Singleton<PlayManager>.Instance.Init();
					} else {
						// A rejected login restores the GUID, shows a hint and stays on the
						// welcome state without going offline.
						Singleton<PlayerMgr>.Instance.playerGUID = lastPlayerGUID;
						BubblingHintPanel.ShowBubbilingHint (1007071);
					}  
					}, () => {
						Singleton<PlayerMgr>.Instance.playerGUID = lastPlayerGUID;
						OffLineGame(); 	
					});                   
				} else {
					OffLineGame ();
				}
	}
    /// <summary>
    /// 离线
    /// </summary>
    private void OffLineGame() {
        //不联网环境

        Singleton<GameConfigManager>.Instance.isOnline = false;
        // Clears every online flag, so later code that checks isInternet, such as the name change,
        // takes its offline branch.
        Singleton<PlayerMgr>.Instance.isInternet = false;
        Singleton<SystemTime>.Instance.isOnLile = false;
        Singleton<SystemTime>.Instance.OpenTime();
        Singleton<RTDataManager>.Instance.InitData();
        // The skin comes from the locally saved skin ID and is also added to the owned skins.
        LevelSkinConfig sc =Singleton<ConfigDataManager>.Instance.GetConfigData<LevelSkinConfig>(GameSaveManager.Instance.gameData.playerSkinID);
        Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin=sc;
        Singleton<PlayerMgr>.Instance.playerItemMar.AddSkin(sc.ID);
        Debug.Log("离线模式");
        this.EnterNext();
    }

    //上传自己关卡数据,主要是截图,包括当前playerGUID和绑定FB的playerGUID
    private void UploadingLevelTexture(SyncGameData syncGame,List<SyncDataResponse> syncData,string playerGUID,string lastPlayerGUID) {

        //map 改为绑定fb前的userid上传
        Singleton<PlayerMgr>.Instance.playerGUID = lastPlayerGUID;
        // InitPath is called after each GUID change: here with the old GUID in place, and again at
        // the end with the new one.
        Singleton<CusLevelMgr>.Instance.InitPath();
        for (int i = 0; i < syncData.Count; i++)
        {
            // Only SaveLeve behaviours carry a rename pair: param[0] is the old file name and
            // param[1] the new one, each with Big and Small suffixes, e.g. names "a" and "b" read
            // a+Big and upload it as b+Big.
            if (syncData[i].behaviorType == (int)BehaviorType.SaveLeve)
            {
                string lastFileName = syncData[i].param[0];
                string curFileName = syncData[i].param[1];
                string txLastTrueNameBig = lastFileName + CusLevelMgr.TextureType.Big;
                string txLastTrueNameSmall = lastFileName + CusLevelMgr.TextureType.Small;
                string newtxtrueNameBig = curFileName + CusLevelMgr.TextureType.Big;
                string newtxtrueNameSmall = curFileName + CusLevelMgr.TextureType.Small;

                Debug.Log(txLastTrueNameBig);

                // Loads report through callbacks; a missing texture is skipped, so its upload
                // never happens.
                Singleton<CusLevelMgr>.Instance.GetLocalText2d(txLastTrueNameBig, (Texture2D t2d) =>
                {
                    if (t2d != null)
                    {
                        Singleton<ResourceUploadingHttpManager>.Instance.UploadingData(t2d.EncodeToPNG(), newtxtrueNameBig);
                    }
                });

                Singleton<CusLevelMgr>.Instance.GetLocalText2d(txLastTrueNameSmall, (Texture2D t2d) =>
                {
                    if (t2d != null)
                    {
                        Singleton<ResourceUploadingHttpManager>.Instance.UploadingData(t2d.EncodeToPNG(), newtxtrueNameSmall);
                    }
                });
            }
        }
        // Called with the new GUID first and the old one second, before PlayerMgr switches to the
        // new GUID.
        Singleton<CusLevelMgr>.Instance.ReplaceMyLevel(playerGUID, lastPlayerGUID);
        //重新设置用户id
        Singleton<PlayerMgr>.Instance.playerGUID = playerGUID;
        Singleton<CusLevelMgr>.Instance.InitPath();
    }

    private void EnterNext() {
        // Setting this makes a later OnOpen jump straight to the main scene.
        GameMgr.Instance.isLogin = true;
        //是否进入指引关卡
        if (!Singleton<LevelMgr>.Instance.EnterGuideLevel())//如果是新手，显示指引关卡
        {
            ActiveMainScene();
        }
    }
        

    public void ActiveMainScene() {
        // Both rating counters go back to zero every time the main scene activates.
        Singleton<RatingEliciting>.Instance.totalPerfectPassCount = 0;
        Singleton<RatingEliciting>.Instance.stage1PassCount = 0;
         //激活各关卡解锁状态
       Singleton<EventManager>.Instance.DispatchEvent(EventID.ActiveMainScene,null);
        disWelTxt();
        AnimMainScene();
    }

    /// <summary>
    /// 激活主场景ui
    /// </summary>
    private void AnimMainScene() {
        mainUIControl.SetButtonsActive(true);
    }

    /// <summary>
    /// 关掉欢迎文本
    /// </summary>
    private void disWelTxt() {
        welcomeTip.gameObject.SetActive(false);
        bgBtnCol.enabled = false;       
    }
}
