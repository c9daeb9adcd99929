/*
 * Runs a player-made level inside the level editor as a LevelCtrl subclass, and each stage of the
 * base level flow here consults CustomEditorLevelManager's current run type and level info. Level
 * pieces, the player, the background and grass are taken from the manager's partCtl first. Only
 * when partCtl returns null are they loaded as prefab asset tasks or handed to the base class.
 * Completion branches on runLevelType: Challenge sets a trophy and continues the base flow, Pass
 * and EditorPass end the tip and show the beta run panel, and Test stores the used cube count as
 * GoldNum. Clearing a challenge, quitting early and replaying a challenge each send a server
 * request and act only in its callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// 自定义关卡 运行处理 关卡编辑器使用 关卡相关数据存在CustomEditorLevelManager中
/// </summary>
public class EditorLevelCtrl : LevelCtrl
{
    /// <summary>
    /// Tip object ended with the current LevelData. LevelLogidInitEnd replaces it with a new
    /// instance whenever finalTest is true, so an inspector-assigned value is not kept in that
    /// case.
    /// </summary>
    [SerializeField]
    public MakeLevelTip levelTip;

    /// <summary>
    /// Gates creating, starting and ending levelTip in LevelLogidInitEnd, SaveTipData and
    /// LevelComplete; when false, none of these touch the tip.
    /// </summary>
    [SerializeField]
    public bool finalTest = true;//正式上传时 该元素 应改为true  试玩 保存可编辑数据 为false

    /// <summary>
    /// Stops the main title clip, then tells the current run type that a level controller has
    /// entered.
    /// </summary>
    public EditorLevelCtrl(LevelData _data) : base(_data)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.StopAudion(AudionClipName.MainTitle.ToString());//进入关卡 关闭拍板音效
        CustomEditorLevelManager.instance.currRunType.LevelCtrlEnter();
    }
    public override void FromLevel()
    {
    }
    /// <summary>
    /// Ends the tip with the current LevelData outside a completion; does nothing when finalTest is
    /// false.
    /// </summary>
    public void SaveTipData()
    {
        if (finalTest)
        {
            levelTip.End(LevelData);
        }
    }
    /// <summary>
    /// levelComplete is set before the run type and the branch below run, so a later BackMainScene
    /// takes its completed path and sends no failure report.
    /// </summary>
    public override void LevelComplete()
    {
        Debug.Log("完成");
        levelComplete = true;
        CustomEditorLevelManager.instance.currRunType.LevelComplete(this);

        switch (CustomEditorLevelManager.instance.runLevelType)
        {
            case CustomEditorLevelManager.RunLevelType.Challenge:
                #region 挑战逻辑 //根据是否加过方块决定胜利结果
                // The new ULevel carries only the trophy: if cubes were added during play
                // (UPDLevel.isAddCubes) the result drops from Prefect to Pass, and isPrefect
                // follows the same choice.
                ULevel ulevel = new ULevel();
                if (UPDLevel.instance.isAddCubes)
                {
                    ulevel.curTrophy = GlobalConfig.TrophyType.Pass;
                    isPrefect = false;
                }
                else
                {
                    ulevel.curTrophy = GlobalConfig.TrophyType.Prefect;
                    isPrefect = true;
                }
                Singleton<LevelMgr>.Instance.curUlevel = ulevel;
                base.LevelComplete();//下一关逻辑
                #endregion
                break;
            case CustomEditorLevelManager.RunLevelType.Pass:
            case CustomEditorLevelManager.RunLevelType.EditorPass:
                #region 发送成功信息 普通关
                CusLevelSaveInfo cusLevelInfo = CustomEditorLevelManager.instance.cusLevelInfo;
                //成功之后  提示词 显示,提示词UI界面反应
                if (finalTest)
                {
                    levelTip.End(LevelData);
                }
                // Shows the pass result with the saved level info and this run's cube count; no
                // server call is made on this path.
                CustomEditorLevelManager.instance.editorLevelUI.betaRunPanel.ShowGamePass(cusLevelInfo, UsedCubeNum);
                #endregion
                break;
            case CustomEditorLevelManager.RunLevelType.Test:
                // Test runs overwrite GoldNum with the cubes this run used. For example, clearing
                // with 7 cubes sets GoldNum to 7, which is the value LevelCompleteProcess and
                // EndProcess compare UsedCubeNum against.
                LevelData.GoldNum = UsedCubeNum;//记录用户完成的 方块数
                break;
        }
    }
    private void Pass()
    {
        Exit();
    }

    /// <summary>
    /// Only Challenge runs act here. Using more cubes than GoldNum logs an ad event and plays an ad
    /// video; otherwise EndProcess clears the level. With GoldNum 5, a 6-cube run leads to the ad,
    /// while a 5-cube run goes straight to EndProcess.
    /// </summary>
    protected override void LevelCompleteProcess()
    {
        if (CustomEditorLevelManager.instance.runLevelType == CustomEditorLevelManager.RunLevelType.Challenge)
        {
            if (UsedCubeNum > LevelData.GoldNum)
            {
                Singleton<TalkingDtatTools>.Instance.WatchAds(TalkingDtatTools.CustomeEvent.WatchAds4PassELevel.ToString());
                PlayAdVideo();
            }
            else
            {
                EndProcess();
            }
        }
    }

    /// <summary>
    /// Adds the level to the player's recent list, then reports a successful clear with the cube
    /// count. All later steps wait for a Succeed response; any other result code leaves rewards,
    /// counts and pass state unchanged.
    /// </summary>
    protected override void EndProcess()
    {
        //加入最近关卡列表
        Singleton<PlayerMgr>.Instance.AddRecentlyLevel(CustomEditorLevelManager.instance.cusLevelInfo.levelGUID, 2, CustomEditorLevelManager.instance.cusLevelInfo.levelName, CustomEditorLevelManager.instance.cusLevelInfo.playerName);
        //发送打通普通关
        Singleton<NetworkSendManager>.Instance.SendLevelClearing(CustomEditorLevelManager.instance.cusLevelInfo.levelGUID, true, UsedCubeNum, (respnos) =>
        {
            if (respnos.resultCode == (int)Proto.ResultCode.Succeed)
            {
                // Stores on LevelMgr the ad reward type returned in this clearing response.
                Singleton<LevelMgr>.Instance.adsRewardType = ((Proto.ELevelClearingResponse)respnos).adsRewardType;
                // The reward fields are filled from the constants before DisplayCompletePanel is
                // called, in a LevelConfig of the clear's own, so the story table is left as loaded.
                Singleton<LevelMgr>.Instance.curLevel = new Excel2Json.LevelConfig();
                Singleton<LevelMgr>.Instance.curLevel.normalRewardType = Singleton<RTDataManager>.Instance.constant.normalRewardType;
                Singleton<LevelMgr>.Instance.curLevel.normalRewardAmount = Singleton<RTDataManager>.Instance.constant.normalRewardAmount;
                Singleton<LevelMgr>.Instance.curLevel.perfectRewardAmount = Singleton<RTDataManager>.Instance.constant.perfectRewardAmount;
                Singleton<LevelMgr>.Instance.curLevel.perfectRewardType = Singleton<RTDataManager>.Instance.constant.perfectRewardType;
                Singleton<LevelMgr>.Instance.curLevel.adRewardAmount = Singleton<RTDataManager>.Instance.constant.adRewardAmount;
                Singleton<LevelMgr>.Instance.curLevel.adRewardType = Singleton<RTDataManager>.Instance.constant.adRewardType;
                // Credited as the server grants them: the normal reward each clear, the perfect one
                // the first time within the target cubes (firstReward, which the result panel shows).
                firstReward = UsedCubeNum <= LevelData.GoldNum && CustomEditorLevelManager.instance.cusLevelInfo.playerPassState < CusLevelSaveInfo.LevelStateType.Complete;
                GetReward(Singleton<LevelMgr>.Instance.curLevel.normalRewardType, Singleton<LevelMgr>.Instance.curLevel.normalRewardAmount);
                if (firstReward)
                {
                    GetReward(Singleton<LevelMgr>.Instance.curLevel.perfectRewardType, Singleton<LevelMgr>.Instance.curLevel.perfectRewardAmount);
                }
                // Shown only after the rewards are credited and firstReward is set.
                UPDLevel.instance.DisplayCompletePanel();
                // passCount rises on each successful clear. The state is rewritten only when it is
                // not Issue: Complete within GoldNum cubes and Pass otherwise, so a later run over
                // the target turns Complete back into Pass.
                CustomEditorLevelManager.instance.cusLevelInfo.passCount++;
                if (CustomEditorLevelManager.instance.cusLevelInfo.playerPassState != CusLevelSaveInfo.LevelStateType.Issue)
                {
                    CustomEditorLevelManager.instance.cusLevelInfo.playerPassState = UsedCubeNum <= LevelData.GoldNum ? CusLevelSaveInfo.LevelStateType.Complete : CusLevelSaveInfo.LevelStateType.Pass;
                }
                // Listeners receive the info object after passCount and the state have been
                // updated.
                Singleton<EventManager>.Instance.DispatchEvent(EventID.CusLevelInfoAlter, new object[] { CustomEditorLevelManager.instance.cusLevelInfo });
                // The analytics label follows the same within-GoldNum test as the pass state.
                if (UsedCubeNum <= LevelData.GoldNum)
                {
                    Singleton<TalkingDtatTools>.Instance.PlayELevel("完美", CustomEditorLevelManager.instance.cusLevelInfo.levelGUID);
                }
                else
                {
                    Singleton<TalkingDtatTools>.Instance.PlayELevel("普通", CustomEditorLevelManager.instance.cusLevelInfo.levelGUID);
                }
            }
        });
    }

    /// <summary>
    /// The base execution runs first, then the editor level UI is shown.
    /// </summary>
    protected override void Excute()
    {
        base.Excute();
        CustomEditorLevelManager.instance.editorLevelUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each call with finalTest true builds a new MakeLevelTip and starts it, dropping any earlier
    /// tip.
    /// </summary>
    public override void LevelLogidInitEnd()
    {
        // The tip is started only when finalTest is true, and only then ended: by SaveTipData or by
        // a Pass or EditorPass completion.
        if (finalTest)
        {
            levelTip = new MakeLevelTip();
            levelTip.Start(LevelData);
        }
    }

    protected override void StartGuide()
    {
        //不用开启引导
    }

    /// <summary>
    /// Only an unfinished level sends anything. The quit is logged and reported to the server as a
    /// failed clear with 0 cubes, and Exit runs only if that report returns Succeed. After
    /// completion, both branches do nothing.
    /// </summary>
    public override void BackMainScene()
    {
        if (levelComplete)
        {
            if (isPrefect)
            {
                //完美通关界面上 主动退出
            }
            else
            {
                //没有完美通关的界面上 主动退出
            }
        }
        else
        {
            #region 游戏面板返回 发送失败消息
            Singleton<TalkingDtatTools>.Instance.PlayELevel("主动退出", CustomEditorLevelManager.instance.cusLevelInfo.levelGUID);
            Singleton<NetworkSendManager>.Instance.SendLevelClearing(CustomEditorLevelManager.instance.cusLevelInfo.levelGUID, false, 0, (respnos) =>
            {
                if (respnos.resultCode == (int)Proto.ResultCode.Succeed)
                {
                    Exit();
                }
            });
            #endregion
        }
    }

    /// <summary>
    /// After the base handling, releases the tip's registrations and stops the level background,
    /// reading the level type from LevelLifeTime's current controller. Official levels stop the two
    /// Scene1 head and loop clips; other types stop a clip named after the LevelType. The main
    /// title then plays again as the editor-level BGM.
    /// </summary>
    public override void OffLine()
    {
        base.OffLine();
        levelTip.ReleaseRegister();
        if (LevelLifeTime.Instance.levelCtrl.LevelData.LevelType == GlobalConfig.EditorLevelPackType.OfficialLevel)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudion(AudionClipName.Scene1_Background_Head.ToString());
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudion(AudionClipName.Scene1_Background_Cycle.ToString());
        }
        else
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudion(LevelLifeTime.Instance.levelCtrl.LevelData.LevelType.ToString());
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudionClipName.MainTitle.ToString(), GamePart.EditorLevel);
    }

    /// <summary>
    /// Ends the run through the current run type; Replay makes the same call before restarting.
    /// </summary>
    private void Exit()
    {
        //退出关卡 自定义 回到自己的选择界面
        CustomEditorLevelManager.instance.currRunType.EndRun();
    }

    /// <summary>
    /// Only Challenge replays need the server. With stamina at or below 0 and no noConfine, a hint
    /// is shown and callBack(false) returns at once. Otherwise the challenge is requested again,
    /// and Replay runs only on Succeed, with the outcome passed to callBack. Other run types replay
    /// immediately and report true.
    /// </summary>
    public override void ReplayCurLevel(Action<bool> callBack)
    {
        if (CustomEditorLevelManager.instance.runLevelType == CustomEditorLevelManager.RunLevelType.Challenge)
        {
            //挑战关 重玩应该扣除体力
            if (Singleton<PlayerMgr>.Instance.StaminaMgr.Stamina <= 0 && !Singleton<PlayerMgr>.Instance.StaminaMgr.noConfine)
            {
                BubblingHintPanel.ShowBubbilingHint(1007051);
                callBack(false);
                return;
            }
            Singleton<NetworkSendManager>.Instance.SendChallengeLevel(CustomEditorLevelManager.instance.cusLevelInfo.levelGUID, (response) =>
            {
                if (response.resultCode == (int)Proto.ResultCode.Succeed)
                {
                    Replay();
                    Singleton<LevelMgr>.Instance.adsRewardType = ((Proto.EChallengeLevelResponse)response).adsRewardType;
                    callBack(true);
                }
                else
                {
                    callBack(false);
                    BubblingHintPanel.ShowBubbilingHint(1007051);
                }
            });
        }
        else
        {
            Replay();
            callBack(true);
        }
    }

    /// <summary>
    /// Ends the current run, shows loading and marks a replay. A 0.01 s suspendable timer then
    /// closes the loading panel and asks the manager to start the same run type with the same level
    /// info.
    /// </summary>
    private void Replay()
    {
        CustomEditorLevelManager.instance.currRunType.EndRun();

        SingletonMonoBehaviour<UIManager>.Instance.loadingLevelPanel.ShowLoading();
        Singleton<LevelMgr>.Instance.isReplay = true;
        Singleton<TimerManager>.Instance.AddTimer(0.01f, () =>
        {
            SingletonMonoBehaviour<UIManager>.Instance.loadingLevelPanel.CloseLoading();
            CustomEditorLevelManager.instance.AlaterRunType(CustomEditorLevelManager.instance.runLevelType, CustomEditorLevelManager.instance.cusLevelInfo);
        }, Timer.TimerType.Suspendable, 1u);
    }

    /// <summary>
    /// Prefers the skin model from partCtl. When a Player already exists, the new model takes its
    /// position and baseData before replacing it, so it keeps the old player's placement data.
    /// characterControl is refreshed from whichever model ends up as Player; a null model falls
    /// back to the base loader.
    /// </summary>
    public override void LoadPlayer()
    {
        //玩家皮肤设置 由于从服务器传过来的皮肤有提前下载好的
        string playerModelName = Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin.partName;

        GameObject player = CustomEditorLevelManager.instance.partCtl.GetPatrModel(playerModelName);
        if (player != null)
        {
            if (Player == null)
            {
                Player = player;
            }
            else
            {
                player.transform.position = Player.transform.position;
                //将本地 unityEditor编辑阶段的数据 拿出来
                player.GetComponent<ConfigurableObject>().baseData = Player.GetComponent<ConfigurableObject>().baseData;
                Player = player;
            }
            characterControl = Player.GetComponent<CharacterControl>();
        }
        else
        {
            base.LoadPlayer();
        }
    }

    protected override void InitBg()
    {
        // The skin config is looked up by the level's bgSkinID. A partCtl model for its partName
        // is used directly; otherwise the base InitBg runs.
        Excel2Json.LevelSkinConfig levelSkin = Singleton<ConfigDataManager>.Instance.GetConfigData<Excel2Json.LevelSkinConfig>(CustomEditorLevelManager.instance.cusLevelInfo.levelData.bgSkinID);
        GameObject bg = CustomEditorLevelManager.instance.partCtl.GetPatrModel(levelSkin.partName);
        if (bg != null)
        {
            SetBackGround(bg);
        }
        else
        {
            base.InitBg();
        }
    }

    /// <summary>
    /// Each entry is built at once from a partCtl model, or queued in groupTask as a prefab asset
    /// task whose callback does the same work. On both paths, Wall and Wall_DestroyAble units also
    /// get MakeWidget on their Cube.
    /// </summary>
    protected override void InitData()
    {
        //当前自定义服务器关卡 的数据 位置为-0.5的倍数 实例化时 不需要+0.5，服务器上保存的 实际位置的数据
        for (int i = 0; i < LevelData.baseDataList.Count; i++)
        {
            BaseData bd = LevelData.baseDataList[i];

            GameObject model = CustomEditorLevelManager.instance.partCtl.GetPatrModel(bd.prefabName);
            if (model != null)
            {
                CreateLevelUnit(model, bd);
                if (bd.unit == MapUnit.Wall || bd.unit == MapUnit.Wall_DestroyAble)
                {
                    MakeWidget(model.GetComponent<Cube>());
                }
            }
            else
            {
                //取地图块资源增加到资源加载任务
                LoadResourceTask task = SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(bd.prefabName + ".prefab", (o, userdata) =>
                {
                    CreateLevelUnit(o, bd);
                    if (bd.unit == MapUnit.Wall || bd.unit == MapUnit.Wall_DestroyAble)
                    {
                        MakeWidget(((GameObject)o).GetComponent<Cube>());
                    }
                }, null);
                task.allowMultiPrefabInstances = true;
                groupTask.AddTask(task);
            }
        }
    }

    /// <summary>
    /// Walks the cube's decorate list. The first entry with a null or empty grassName ends the
    /// method, so later entries are not placed. A name missing from partCtl is requested as a
    /// prefab asset task that attaches to this cube at grassIndex when loaded; found models attach
    /// at once.
    /// </summary>
    protected override void MakeDecorate(Cube cube)
    {
        List<DecorateInfo> dList = cube.baseData.decorates;
        for (int i = 0; i < dList.Count; i++)
        {
            DecorateInfo dinfo = dList[i];
            if (dinfo.grassName == null || dinfo.grassName == string.Empty)
            {
                return;
            }
            GameObject model = CustomEditorLevelManager.instance.partCtl.GetPatrModel(dinfo.grassName);
            if (model == null)
            {
                //取地图草地资源增加到资源加载任务
                LoadResourceTask task = SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(dinfo.grassName + ".prefab", (o, userdata) =>
                {
                    ((GameObject)o).GetComponent<WallDecorate>().SetParent(cube.transform, dinfo.grassIndex);
                }, null);
                task.allowMultiPrefabInstances = true;
                continue;
            }
            model.GetComponent<WallDecorate>().SetParent(cube.transform, dinfo.grassIndex);
        }
    }

    /// <summary>
    /// A cube without grassName gets no grass. Otherwise the partCtl model is attached to the cube
    /// without an index, and only a missing model falls back to the base MakeGrass.
    /// </summary>
    protected override void MakeGrass(Cube cube)
    {
        if (cube.baseData.grassName == null || cube.baseData.grassName == string.Empty)
        {
            return;
        }
        GameObject grass = CustomEditorLevelManager.instance.partCtl.GetPatrModel(cube.baseData.grassName);
        if (grass != null)
        {
            grass.GetComponent<WallDecorate>().SetParent(cube.transform);
        }
        else
        {
            base.MakeGrass(cube);
        }
    }

    /// <summary>
    /// Skips loading when the manager's current level clip is already named "Sound" followed by the
    /// LevelType. For example, a LevelType printing as X matches a clip named SoundX; any other
    /// clip, or none, runs the base loader.
    /// </summary>
    protected override void LoadAudio()
    {
        if (CustomEditorLevelManager.instance.currLevelAudion!=null&&CustomEditorLevelManager.instance.currLevelAudion.name== "Sound" + LevelData.LevelType)
        {
            return;
        }
        base.LoadAudio();
    }
}
