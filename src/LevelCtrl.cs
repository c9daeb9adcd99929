/*
 * Runs one level from loading to completion and teardown. OnLine builds the per-type level logic
 * and sub-controllers, opens a resource task group and queues loads for the player, map units,
 * background, type-specific pieces, audio, effects and guide. When the group finishes, Excute
 * brings the controllers online and announces the level through events. CreateLevelUnit sorts each
 * loaded unit into the cube, item, gate, player or sleeping-block collections that reset and
 * teardown later walk. Completion runs a walk-to-gate coroutine, then scoring, server reporting,
 * rewards, unlocking and saving; ReplayCurLevel resets the loaded level in place, and OffLine
 * releases it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Utility;
using Excel2Json;
using DG.Tweening;
using Proto;
[System.Serializable]
public class LevelCtrl : IController, IUpdater
{
    public ConvertArtName artName = new ConvertArtName();
    public BlockBase lastChangeBlock;
    /// <summary>
    /// Created in OnLine before any load starts, because CreateLevelUnit's load callbacks add to
    /// its visibleCubeList and allCubeList.
    /// </summary>
    public CubeControl cubeCtrl;
    public PlatformControl plaControl;
    public ItemCtrl ItemCtrl;
    public DragCubeTips tips;
    public GravityConvter gravityConvter;
	/// <summary>
	/// Sleeping blocks gathered by CreateLevelUnit; OffLine destroys their GameObjects and clears
	/// the list.
	/// </summary>
	public List<BlockBase> BlockList = new List<BlockBase>();
    public 	GuidanceCtrl guidanceCtrl;
    #region 生成部件   
    /// <summary>
    /// Collects every load queued while a level starts. InitData, InitBg, LoadPlayer, ReadyData and
    /// the other loaders dereference it, so they may only run after OnLine or ReplayCurLevel has
    /// assigned it.
    /// </summary>
    protected LoadResourceTaskGroup groupTask;
    public LevelTipCtrl tipCtrl;
    #endregion
    public bool firstReward;
    GridOccupyInfo goi;
    /// <summary>
    /// Created on first read, so MakeWidget can query occupancy without any earlier setup call.
    /// </summary>
    public GridOccupyInfo gridInfo
    {
        get {
            if (goi == null) {
                goi = new GridOccupyInfo();
            }
            return goi; }
    }
    /// <summary>
    /// Summed by PlayerScore and compared against the item count to decide when the gate opens;
    /// ResetCurLevel sets it back to 0.
    /// </summary>
    public int totalScore = 0;
    public LevelData LevelData;
    public Gate outGate;
    public List<ConfigurableObject> objList = new List<ConfigurableObject>();

    protected  int mUsedCubeNum;

    /// <summary>
    /// Cubes spent this run. CalculateScore compares it with LevelData.GoldNum, EndProcess keeps it
    /// as the best useBlock, and NextStep sends it when the level is cleared.
    /// </summary>
    public int UsedCubeNum
    {
        get
        {
            return mUsedCubeNum;
        }
        set
        {
            mUsedCubeNum = value;
        }
    }


    /// <summary>
    /// Set either by the Player map unit in CreateLevelUnit or by the LoadPlayer callback,
    /// whichever runs first; the other one then adjusts it, so the load order of the two does not
    /// matter.
    /// </summary>
    public GameObject Player;
    public FollowCamera folCamera;
    
    public BlockBase CurrentBlock;

    public BalanceControl BalanceCtrl;

    public CharacterControl characterControl;
    /// <summary>
    /// Trophy of the current run, set in LevelCompleteProcess and read by EndProcess.
    /// </summary>
    public GlobalConfig.TrophyType curTropyh;
    ULevel curUlevel;
    BuglyAgent.LogCallbackDelegate logCallback;

    /// <summary>
    /// Only stores the level data and creates the gravity converter; controllers, camera and
    /// loading all wait for OnLine.
    /// </summary>
    public LevelCtrl(LevelData _data)
    {
        this.LevelData = _data;
        gravityConvter = new GravityConvter();
    }

    #region 初始化

    /// <summary>
    /// Queues one load per baseDataList entry; entries whose prefab name is empty are skipped and
    /// produce no object.
    /// </summary>
    protected virtual void InitData()
    {
        for (int i = 0; i < LevelData.baseDataList.Count; i++)
        {
            BaseData bd = LevelData.baseDataList[i];
            if (bd.prefabName == string.Empty)
            {
                continue;

            }
            // bd is declared inside the loop body, so each callback captures its own entry rather
            // than the last one.
            LoadResourceTask assetTask = AssetsManagerFor5.Instance.AddAssetTask(bd.prefabName + ".prefab", (o, userData) =>
            {
                CreateLevelUnit(o, bd);

                // Walls get grass and decorations only after CreateLevelUnit has registered them
                // and assigned their baseData, which MakeWidget reads.
                if (bd.unit == MapUnit.Wall || bd.unit == MapUnit.Wall_DestroyAble)
                {
                    Cube goCube = ((GameObject)o).GetComponent<Cube>();
                    MakeWidget(goCube);
                }

            });
            // Many entries can name the same prefab, so the task is flagged to allow several
            // instances of it.
            assetTask.allowMultiPrefabInstances = true;
            groupTask.AddTask(assetTask);
        }


    }
    /// <summary>
    /// The background prefab is named after the level type, for example "Gravity.prefab" for a
    /// Gravity level.
    /// </summary>
    protected virtual void InitBg()
    {
        LoadResourceTask assetTask = AssetsManagerFor5.Instance.AddAssetTask(LevelData.LevelType.ToString() + ".prefab", (o, userData) =>
        {

            SetBackGround((GameObject)o);

        });
        groupTask.AddTask(assetTask);
    }
    #region 创建
    protected void SetBackGround(GameObject go)
    {
        LevelLifeTime.Instance.bgCtrl.SetBackGround( go) ;
    }

    /// <summary>
    /// Loads the prefab named after the current skin's partName. If Player is already set, either
    /// by the map's Player marker or by an earlier load, the new instance takes over its position
    /// and baseData before replacing it. characterControl is then read from whichever object is now
    /// Player.
    /// </summary>
    public virtual void LoadPlayer()
    {
        LoadResourceTask assetTask = AssetsManagerFor5.Instance.AddAssetTask(Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin.partName+".prefab", (o, userData) =>
        {
            GameObject go = o as GameObject;
            if (Player == null)
            {
                Player = go;
            }
            else
            {
                go.transform.position = Player.transform.position;
                go.GetComponent<ConfigurableObject>().baseData = Player.GetComponent<ConfigurableObject>().baseData;
                Player = go;
            }
            characterControl = Player.GetComponent<CharacterControl>();
           
          

        });
        groupTask.AddTask(assetTask);
    }

    public virtual void FromLevel()
    {
        // Sets the LevelMgr flag; nothing else in this class reads it.
        Singleton<LevelMgr>.Instance.FromLevel = true;
    }

    /// <summary>
    /// 初始化后进入关卡逻辑代理环节
    /// </summary>
    public virtual void LevelLogidInitEnd()
    {

    }
    /// <summary>
    /// Places a loaded map unit at its data position, records it in objList and files it by unit
    /// type. The casts below require the prefab to carry the matching component (CubeVisible, Cube,
    /// Item or Gate); a different component throws InvalidCastException.
    /// </summary>
    public void CreateLevelUnit(UnityEngine.Object o, BaseData bd)
    {
        GameObject go = (GameObject)o;
        ConfigurableObject co = go.GetComponent<ConfigurableObject>();
        // In Gravity levels the prefab's Gate is swapped for a Gate_Gravity. Its serialized
        // references and baseData are copied across, and co is repointed so every later step
        // registers the new component.
        if (bd.unit == MapUnit.Gate)
        {
            if (this.LevelData.LevelType == GlobalConfig.LevelType.Gravity)
            {
                Gate oldGate = go.GetComponent<Gate>();
                if (!(oldGate is Gate_Gravity))
                {
                    Gate_Gravity newGate = go.AddComponent<Gate_Gravity>();
                    newGate.effect1 = oldGate.effect1;
                    newGate.DarkSign = oldGate.DarkSign;
                    newGate.LightSign = oldGate.LightSign;
                    newGate.LightFx = oldGate.LightFx;
                    newGate.levelTitle = oldGate.levelTitle;
                    newGate.baseData = oldGate.baseData;
                    GameObject.Destroy(oldGate);
                    co = newGate;
                }
             
            }
            
        }
        go.transform.position = bd.position;
        objList.Add(co);
        co.baseData.position = bd.position;
        // The level entry replaces the prefab's own baseData, so ResetCurLevel later restores
        // positions from level data.
        co.baseData = bd;
        if (bd.unit == MapUnit.WallVisible)
        {
            // The instance ID is appended so that several copies of one prefab get distinct names.
            co.gameObject.name = co.name + co.GetInstanceID();
            cubeCtrl.visibleCubeList.Add((CubeVisible)co);
            co.gameObject.AddComponent<CubeBehaviour>();
        }
        if (bd.unit == MapUnit.Wall || bd.unit == MapUnit.Wall_DestroyAble)
        {
            co.gameObject.name = co.name + co.GetInstanceID();
            cubeCtrl.allCubeList.Add((Cube)co);
            co.gameObject.AddComponent<CubeBehaviour>();
        }
        else if (bd.unit == MapUnit.CoinVisible || bd.unit == MapUnit.Coin)
        {
            co.name += co.GetInstanceID();
			ItemCtrl.AddItem((Item)co);
            co.gameObject.AddComponent<CubeBehaviour>();
        }

        else if (bd.unit == MapUnit.Gate)
        {
            outGate = (Gate)co;
            co.gameObject.AddComponent<CubeBehaviour>();
        }
        else if (bd.unit == MapUnit.Player)
        {
            // The Player marker stays inactive; only its position and data are used, moved onto
            // the loaded skin if one exists.
            go.SetActive(false);
            if (Player != null)
            {
                Player.transform.position = co.transform.position;
                Player.GetComponent<ConfigurableObject>().baseData = co.baseData;
            }
			else{
				Player =  co.gameObject;
			}
        }
        else if (bd.unit == MapUnit.BlockSleep)
        {
            // Sleeping blocks start hidden and are kept in BlockList until OffLine destroys them.
            go.SetActive(false);
			BlockList.Add(co.gameObject.GetComponent<BlockBase>());
		}

    }
    #endregion
    #endregion
    public void ReadyData()
    {
        if (this.LevelData.LevelType == GlobalConfig.LevelType.Balance)
        {
            BalanceCtrl = new BalanceControl(this.LevelData);
            LoadResourceTask upBorderTask = AssetsManagerFor5.Instance.AddAssetTask("UpBorder.prefab", (o, userData) =>
            {
                BalanceCtrl.Upborder = ((GameObject)o).GetComponent<BalanceBorder>();
                // folCamera was assigned in OnLine before the group started, so it exists when
                // this callback runs.
                BalanceCtrl.Upborder.transform.parent = LevelLifeTime.Instance.levelCtrl.folCamera.transform;
                BalanceCtrl.Upborder.SetOffSet(LevelLifeTime.Instance.levelCtrl.LevelData.Line / 2 - 0.5f, 4.8f);
            });
            groupTask.AddTask(upBorderTask);

            LoadResourceTask downBorderTask = AssetsManagerFor5.Instance.AddAssetTask("DownBorder.prefab", (o, userData) =>
            {
              
                BalanceCtrl.Downborder = ((GameObject)o).GetComponent<BalanceBorder>();
                BalanceCtrl.Downborder.transform.parent = LevelLifeTime.Instance.levelCtrl.folCamera.transform;
                BalanceCtrl.Downborder.SetOffSet(LevelLifeTime.Instance.levelCtrl.LevelData.Line / 2 - 0.5f, -4.8f);


            });
            groupTask.AddTask(downBorderTask);
        }
        // Every type loads a block prefab named "Block" plus the type, for example
        // "BlockNormal.prefab". It is parked at (1,1,1), hidden, and kept as CurrentBlock.
        LoadResourceTask blockTask = AssetsManagerFor5.Instance.AddAssetTask("Block"+this.LevelData.LevelType.ToString()+".prefab", (o, userData) =>
        {
            GameObject go = o as GameObject;
            go.transform.position = Vector3.one;
            go.SetActive(false);
            CurrentBlock = go.GetComponent<BlockBase>();
        });
        groupTask.AddTask(blockTask);
    }
    public void LevelStart()
    {
        // levelLogic is created in OnLine, so this must not be called before it.
        levelLogic.LevelStart();
    }
    /// <summary>
    /// Records the level as recently played and sets levelComplete, so BackMainScene no longer
    /// reports a failure. It blocks UI input and runs the ending on the StaticUpdater singleton,
    /// because this plain class cannot start coroutines itself.
    /// </summary>
    public virtual void LevelComplete()
    {
		Singleton<PlayerMgr>.Instance.AddRecentlyLevel (Utility.Singleton<LevelMgr>.Instance.curLevel.ID.ToString (), (int)GlobalConfig.searchType.Level, string.Empty, string.Empty);
        levelComplete = true;
        UICamera.ignoreAllEvents = true;
        Singleton<StaticUpdater>.Instance.StartCoroutine(CompleteProcess);

    }
    /// <summary>
    /// Timeline: the camera animates to the player over 0.5 s while pathing stops and the player
    /// stands. After 1 s the player runs, faces the gate and tweens to the gate effect's x over 0.5
    /// s. After a further 1.5 s movement is locked, UI input is restored and scoring begins.
    /// </summary>
    IEnumerator CompleteProcess()
    {
        folCamera.StartAnim(Player.transform.position, 0.5f);


        characterControl.pathControl.ForceDonePathing();
        characterControl.animator.Play("Stand");

        this.characterControl.pathControl.PauseMove();

        yield return new WaitForSeconds(1f);
        characterControl.animator.Play("Run");
        this.characterControl.DoEndInvisible();
        MakePlayerDirection();
        TweenPosition.Begin(this.characterControl.gameObject, 0.5f, new Vector3(outGate.effect1.transform.position.x,this.characterControl.transform.position.y));
        yield return new WaitForSeconds(1.5f);
        characterControl.canNotMove = true;
        UICamera.ignoreAllEvents = false;
        LevelCompleteProcess();
    }
    /// <summary>
    /// Scale is reset to one so facing comes only from rotation. Without gravity, or with downward
    /// gate gravity, the player yaws 180 when the gate lies to the left. Up adds a 180 roll. Left
    /// and Right roll ±90 and compare on y; for example, Left with the gate above gives (0,180,90).
    /// </summary>
    void MakePlayerDirection()
    {
        Vector3 eulerAngles = Vector3.zero;
        Vector3 gatePoint = Vector3.zero;
        characterControl.transform.localScale = Vector3.one;
        if (this.LevelData.LevelType == GlobalConfig.LevelType.Gravity && this.LevelData.gateGravity != GlobalConfig.Gravity.Down)
        {
            switch (this.LevelData.gateGravity)
            {
                case GlobalConfig.Gravity.Up:
                    gatePoint = new Vector3(outGate.effect1.transform.position.x, this.characterControl.transform.position.y, 0f);
                    if (gatePoint.x > this.characterControl.transform.position.x)
                    {
                        eulerAngles = new Vector3(0, 0, 180);
                    }
                    else
                    {
                        eulerAngles = new Vector3(0, 180, 180);
                    }
                    break;
                case GlobalConfig.Gravity.Left:
                    gatePoint = new Vector3(this.characterControl.transform.position.x, outGate.effect1.transform.position.y, 0f);
                    if (gatePoint.y > this.characterControl.transform.position.y)
                    {
                        eulerAngles = new Vector3(0, 180, 90);
                    }
                    else
                    {
                        eulerAngles = new Vector3(0, 0, -90);
                    }

                    break;
                case GlobalConfig.Gravity.Right:
                    gatePoint = new Vector3(this.characterControl.transform.position.x, outGate.effect1.transform.position.y, 0f);
                    if (gatePoint.y > this.characterControl.transform.position.y)
                    {
                        eulerAngles = new Vector3(0, 0, 90);
                    }
                    else
                    {
                        eulerAngles = new Vector3(0, 180, -90);
                    }
                    break;
            }
        }
        else
        {
            gatePoint = new Vector3(outGate.effect1.transform.position.x, this.characterControl.transform.position.y, 0f);
            if (gatePoint.x > this.characterControl.transform.position.x)
            {
                eulerAngles = Vector3.zero;
            }
            else
            {
                eulerAngles = new Vector3(0, 180, 0);
            }
        }
        this.characterControl.transform.eulerAngles = eulerAngles;
    }

    /// <summary>
    /// The run counts as perfect only when no cubes were added. The trophy test relies on Pass
    /// ranking below Prefect in the enum; the Pass branch logs an ad event, and PlayAdVideo then
    /// reaches NextStep as well.
    /// </summary>
    protected virtual void LevelCompleteProcess()
    {
     
        curTropyh = CalculateScore();
        if (UPDLevel.instance.isAddCubes)
        {
            isPrefect = false;
        }
        else
        {
            isPrefect = true;
        }
        if (curTropyh <= GlobalConfig.TrophyType.Pass)
        {
            // 过关，广告处理
            Singleton<TalkingDtatTools>.Instance.WatchAds(TalkingDtatTools.CustomeEvent.WatchAds4PassLevel.ToString());
            PlayAdVideo();
        }
        else
        {
            NextStep();
        }
    
    }

    public bool isPrefect;
    public bool levelComplete;
    /// <summary>
    /// Leaving before levelComplete is set reports the current story mission as failed, if an enter
    /// request is recorded. The replay flag is cleared before switching to the main scene.
    /// </summary>
    public virtual void BackMainScene()
    {
        if (!levelComplete) {
            if (Singleton<TalkingDtatTools>.Instance.curStoryLevelEnterRequest != null) {
                TDGAMission.OnFailed(Singleton<TalkingDtatTools>.Instance.curStoryLevelEnterRequest.levelId.ToString(), "主动退出");
            }
        }
        Singleton<LevelMgr>.Instance.isReplay = false;
        ChangeSceneController.Instance.SwitchScene(BaseScene.SceneId.Main);
    }

    /// <summary>
    /// With or without internet, this continues to NextStep.
    /// </summary>
    protected void PlayAdVideo()
    {
        if (!Singleton<PlayerMgr>.Instance.isInternet)
        {
           
            NextStep();
            return;
        }
			
        NextStep();

    }



    /// <summary>
    /// Editor levels skip all reporting. Online, the clearing request gets SeverCallBack plus a
    /// second callback that queues the clearing behaviour for sync and continues with null; offline
    /// queues the same behaviour directly. On every path, control reaches SeverCallBack.
    /// </summary>
    void NextStep()
    {
        if (!(LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl))
        {
            if (Singleton<PlayerMgr>.Instance.isInternet)
            {
                Singleton<NetworkSendManager>.Instance.SendStoryLevelClearing(Singleton<LevelMgr>.Instance.curLevel.ID, UsedCubeNum, isPrefect, SeverCallBack, p =>
                {
                    Singleton<SyncDataManager>.Instance.SendBehavior(SyncData.BehaviorType.ClearingLevel, new List<object>() { Singleton<LevelMgr>.Instance.curLevel.ID, isPrefect, UsedCubeNum });
                    SeverCallBack(null);
                });
            }
            else
            {
                Singleton<SyncDataManager>.Instance.SendBehavior(SyncData.BehaviorType.ClearingLevel, new List<object>() { Singleton<LevelMgr>.Instance.curLevel.ID, isPrefect, UsedCubeNum });
                SeverCallBack(null);
            }
        
        }
        else
        {
            SeverCallBack(null);
        }
    }
    /// <summary>
    /// A null response means there is nothing to check. A non-success result code stops here, so
    /// EndProcess does not run and no complete panel is shown. On success, the ads reward type is
    /// copied into LevelMgr.
    /// </summary>
    void SeverCallBack(ProtoResponseBasic p)
    {
        if (p != null)
        {
            if (p.resultCode != (int)GlobalConfig.protocolResult.Success)
            {
                return;
            }
            Singleton<LevelMgr>.Instance.adsRewardType = ((StoryLevelClearingResponse)p).adsRewardType;
        }
        Debug.Log("NextStep经来了");
        EndProcess();

    }
    /// <summary>
    /// Works out firstReward with the same rules as EndProcess, but grants no rewards, does not
    /// save, and records the trophy only on a first clear.
    /// </summary>
    void PreProcess()
    {
        curUlevel = Singleton<LevelMgr>.Instance.curUlevel;
        firstReward = false;
        if (curUlevel.useBlock == 0)
        {
            if (curTropyh == GlobalConfig.TrophyType.Prefect)
            {
                firstReward = true;
            }
            Singleton<LevelMgr>.Instance.curUlevel.curTrophy = curTropyh;
        }
        else if (curUlevel.useBlock > UsedCubeNum)
        {
            curUlevel.useBlock = UsedCubeNum;
            if (Singleton<LevelMgr>.Instance.curUlevel.curTrophy <= GlobalConfig.TrophyType.Pass && curTropyh == GlobalConfig.TrophyType.Prefect)
            {
                firstReward = true;
            

            }
        }

    }
    /// <summary>
    /// Ensures a ULevel record exists, then grants rewards before updating the trophy, because
    /// MakeLevelReward reads the old trophy to decide on the perfect reward. A useBlock of 0 means
    /// first clear. Example: stored best 7 with Pass, this run uses 4 with GoldNum 5, so the trophy
    /// becomes Prefect and firstReward is set.
    /// </summary>
    protected virtual void EndProcess()
    {
        if (!Singleton<RTDataManager>.Instance.UD_Level.ContainsKey(Singleton<LevelMgr>.Instance.curLevel.ID))
        {
            Singleton<RTDataManager>.Instance.AddULevel(Singleton<LevelMgr>.Instance.curLevel.ID);
        }

        curUlevel = Singleton<LevelMgr>.Instance.curUlevel;
        firstReward = false;

        #region 领取奖励，如果不优，则使用方块需要更新
        MakeLevelReward();
        if (curUlevel.useBlock == 0)
        {
            curUlevel.useBlock = UsedCubeNum;
            if (curTropyh == GlobalConfig.TrophyType.Prefect)
            {
                firstReward = true;
            }
            Singleton<LevelMgr>.Instance.curUlevel.curTrophy = curTropyh;
        }
        else if (curUlevel.useBlock > UsedCubeNum)
        {
            curUlevel.useBlock = UsedCubeNum;
            if (Singleton<LevelMgr>.Instance.curUlevel.curTrophy <= GlobalConfig.TrophyType.Pass && curTropyh == GlobalConfig.TrophyType.Prefect)
            {
                Singleton<LevelMgr>.Instance.curUlevel.curTrophy = GlobalConfig.TrophyType.Prefect;
                firstReward = true;
            }
            else
            {
                Singleton<LevelMgr>.Instance.curUlevel.curTrophy = curTropyh;

            }
        }
        #endregion

        if (firstReward)
        {
            Singleton<RatingEliciting>.Instance.totalPerfectPassCount++;
        }

        // A nextLevel of -1 marks the last level; otherwise the next level's record is created if
        // needed and moved from Nothing to UnLock.
        LevelConfig config = Singleton<RTDataManager>.Instance.GD_Level[curUlevel.id];
        if (config.nextLevel == -1)
        {
        }
        else
        {
            if (!Singleton<RTDataManager>.Instance.UD_Level.ContainsKey(config.nextLevel))
            {
                Singleton<RTDataManager>.Instance.AddULevel(config.nextLevel);
            }

            if (Singleton<RTDataManager>.Instance.UD_Level[config.nextLevel].curTrophy == GlobalConfig.TrophyType.Nothing)
            {
                Singleton<RTDataManager>.Instance.UD_Level[config.nextLevel].curTrophy = GlobalConfig.TrophyType.UnLock;
            }
        }


        #region 创建关卡完成后界面

        UPDLevel.instance.DisplayCompletePanel();
        // The edited curUlevel is written back into UD_Level before the save, so the saved data
        // holds this run's result.
        Singleton<RTDataManager>.Instance.UD_Level[Singleton<LevelMgr>.Instance.curUlevel.id] = Singleton<LevelMgr>.Instance.curUlevel;

        GameSaveManager.Instance.SaveGameData();
        #endregion
    }

    /// <summary>
    /// The normal reward is always granted. The perfect reward is granted only when this run is
    /// perfect and the stored trophy is still below Prefect, so it is paid once per level.
    /// </summary>
    void MakeLevelReward()
    {
        int[] rewardType = Singleton<LevelMgr>.Instance.curLevel.normalRewardType;
        int[] rewardAmount = Singleton<LevelMgr>.Instance.curLevel.normalRewardAmount;
        this.GetReward(rewardType, rewardAmount);

        #region firstreward
        if (Singleton<LevelMgr>.Instance.curUlevel.curTrophy < GlobalConfig.TrophyType.Prefect && isPrefect)
        {   //first reward
            rewardType = Singleton<LevelMgr>.Instance.curLevel.perfectRewardType;
            rewardAmount = Singleton<LevelMgr>.Instance.curLevel.perfectRewardAmount;
            this.GetReward(rewardType, rewardAmount);
        }

        #endregion
    }
    /// <summary>
    /// items and rewards are parallel arrays; rewards must be at least as long as items.
    /// SomethingChanged is dispatched once, after all entries.
    /// </summary>
    public void GetReward(int[] items, int[] rewards)
    {
        for (int i = 0; i < items.Length; i++)
        {
            GetItemReward(items[i], rewards[i]);
        }
        Singleton<EventManager>.Instance.DispatchEvent(EventID.SomethingChanged);
    }

    /// <summary>
    /// 得到奖励
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="reward">Reward.</param>
    void GetItemReward(int item, int reward)
    {
        switch (item)
        {
            case 1:
                Singleton<PlayerMgr>.Instance.StaminaMgr.AddStamina(reward);
                break;
            case 2:
                Singleton<PlayerMgr>.Instance.GoldMgr.AddGold(reward);
                break;
            case 3:
                GameSaveManager.Instance.gameData.hintCount += reward;
                break;

        }
    }

    /// <summary>
    /// The gate opens once the total reaches the item count. Because Excute calls this with 0, a
    /// level with no items opens its gate at start.
    /// </summary>
    public void PlayerScore(int score)
    {
        totalScore += score;
        if (totalScore >= LevelLifeTime.Instance.levelCtrl.ItemCtrl.ItemList.Count)
        {
            outGate.GateOpen();
        }
    }


    /// <summary>
    /// Compares cubes used with GoldNum: with GoldNum 5, using 5 gives Prefect and using 6 gives
    /// Pass.
    /// </summary>
    GlobalConfig.TrophyType CalculateScore()
    {
        if (UsedCubeNum <= LevelData.GoldNum)
        {
            return GlobalConfig.TrophyType.Prefect;
        }

        return GlobalConfig.TrophyType.Pass;
    }
    /// <summary>
    /// Sends each logged condition and stack trace with the level identity: the custom level GUID
    /// in editor levels, otherwise curLevel.ID.
    /// </summary>
    void OnErrorCallback(string condition, string stackTrace, LogType type)
    {
        Debug.Log("OnErrorCallback");
        if (LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl)
        {
            BuglyAgent.PrintLog(LogSeverity.LogError, "问题关卡的ID(编辑器)=", CustomEditorLevelManager.instance.cusLevelInfo.levelGUID, "_____________", "[condition=]" + condition, "[stackTrace=]" + stackTrace);
        }
        else
        {
            BuglyAgent.PrintLog(LogSeverity.LogError, "问题关卡的ID=", Singleton<LevelMgr>.Instance.curLevel.ID, "_____________", "[condition=]" + condition, "[stackTrace=]" + stackTrace);
        }
            
    }


    /// <summary>
    /// Chosen in OnLine: Sleep levels use SleepLevelLogic, every other type uses LevelLogicBasic.
    /// </summary>
    public LevelLogicBasic levelLogic;
    /// <summary>
    /// The controllers are created before the group so load callbacks can use them. The camera is
    /// set up with the Normal map type whatever this level's type is. isAddCubes is reset except on
    /// the tutorial level named by GuideStep.Tutorial_dy_001. StartUpdate runs last, after every
    /// loader has queued its tasks.
    /// </summary>
    public virtual void OnLine()
    {
        BuglyAgent.RegisterLogCallback(OnErrorCallback);
        Debug.Log("---------------------------------------RegisterLogCallback");
        if (LevelData.LevelType == GlobalConfig.LevelType.Sleep)
        {
            levelLogic = new SleepLevelLogic();
        }
        else {
            levelLogic = new LevelLogicBasic();
        }
        levelLogic.Init(this);

        folCamera = Helper.AddOrGetComponent<FollowCamera>(Camera.main.gameObject);
        folCamera.SetMapSize(LevelData.Line, LevelData.Row, GlobalConfig.LevelType.Normal);
        folCamera.StartSet();
        tipCtrl = LevelLifeTime.Instance.GetComponent<LevelTipCtrl>();
        tipCtrl.GetTipData(LevelData);
        cubeCtrl = new CubeControl();
        ItemCtrl = new ItemCtrl();
        plaControl = new PlatformControl();
        tips = new DragCubeTips();
        tips.OnLine();
        UPDLevel.instance.canNotDragBlock = true;
        if (this.LevelData.name != GuideStep.Tutorial_dy_001.ToString())
        {
            UPDLevel.instance.isAddCubes = false;
        }
        // When the whole group has finished, it is disposed and Excute activates the level.
        groupTask = AssetsManagerFor5.Instance.AddAssetsGroup(() =>
        {
            groupTask.Dispose();
            Excute();

        });
        LoadPlayer();
        InitData();
        InitBg();
        ReadyData();
        LoadAudio();
        LoadEffect();
        StartGuide();
        groupTask.StartUpdate();
    }

    private void LoadEffect()
    {
        // Each loop loads the effects of its enum, values 1 up to Max (0 is Null).
        for (int i = 1; i < (int)Effect_Level_Common.Max; i++)
        {
            LoadResourceTask assetTask = Singleton<ObjectPoolManager>.Instance.PreCreate(((Effect_Level_Common)i).ToString(), true);
            groupTask.AddTask(assetTask);
        }
        // Normal, Sleep, Light, Balance and Gravity each add their own effect set; any other type
        // gets only the common effects.
        if (LevelData.LevelType == GlobalConfig.LevelType.Normal)
        {
            for (int i = 1; i < (int)Effect_Level_Normal.Max; i++)
            {
                LoadResourceTask assetTask = Singleton<ObjectPoolManager>.Instance.PreCreate(((Effect_Level_Normal)i).ToString(), true);
                groupTask.AddTask(assetTask);
            }
           
        }
        else if (LevelData.LevelType == GlobalConfig.LevelType.Sleep)
        {
            for (int i = 1; i < (int)Effect_Level_Sleep.Max; i++)
            {
                LoadResourceTask assetTask = Singleton<ObjectPoolManager>.Instance.PreCreate(((Effect_Level_Sleep)i).ToString(), true);
                groupTask.AddTask(assetTask);
            }
           
        }
        else if (LevelData.LevelType == GlobalConfig.LevelType.Light)
        {
            for (int i = 1; i < (int)Effect_Level_Light.Max; i++)
            {
                LoadResourceTask assetTask = Singleton<ObjectPoolManager>.Instance.PreCreate(((Effect_Level_Light)i).ToString(), true);
                groupTask.AddTask(assetTask);
            }
        }
        else if (LevelData.LevelType == GlobalConfig.LevelType.Balance)
        {
            for (int i = 1; i < (int)Effect_Level_Balance.Max; i++)
            {
                LoadResourceTask assetTask = Singleton<ObjectPoolManager>.Instance.PreCreate(((Effect_Level_Balance)i).ToString(), true);
                groupTask.AddTask(assetTask);
            }
        }
        else if (LevelData.LevelType == GlobalConfig.LevelType.Gravity)
        {
            for (int i = 1; i < (int)Effect_Level_Gravity.Max; i++)
            {
                LoadResourceTask assetTask = Singleton<ObjectPoolManager>.Instance.PreCreate(((Effect_Level_Gravity)i).ToString(), true);
                groupTask.AddTask(assetTask);
            }
        }
    }
    /// <summary>
    /// Visible cubes, destroyable cubes and cubes carrying a BlockBase get no decoration. Positions
    /// are truncated to int, so a cube at (3,2) checks cell (3,3) for grass and, in Sleep levels,
    /// (3,1) for the light line.
    /// </summary>
    protected virtual void MakeWidget(Cube cube)
    {
        if (cube is CubeVisible || cube is CubeDestroyable||cube.GetComponent<BlockBase>()!=null)
        {
            return;
        }
        //判断是否生产草皮 上方没有方块，则会生产草皮
        if (!gridInfo.IsCubeOccupy((int)cube.transform.position.x, (int)cube.transform.position.y + 1))
        {
            MakeGrass(cube);
        }
        MakeDecorate(cube);
        if (this.LevelData.LevelType == GlobalConfig.LevelType.Sleep)
        {
            if (!gridInfo.IsCubeOccupy((int)cube.transform.position.x, (int)cube.transform.position.y - 1))
            {
                MakeLightLine(cube);
            }
        }
    }

    /// <summary>
    /// The line sits 0.42 below the cube centre and is parented to the cube, so it moves with it.
    /// </summary>
    protected virtual void MakeLightLine(Cube cube)
    {
        LoadResourceTask assetTask = AssetsManagerFor5.Instance.AddAssetTask("Sleep_LightLine.prefab", (o, userData) =>
        {

            ((GameObject)o).transform.position = cube.transform.position + Vector3.down * 0.42f;
            ((GameObject)o).transform.parent = cube.transform;


        });
        assetTask.allowMultiPrefabInstances = true;
        groupTask.AddTask(assetTask);
    }
    /// <summary>
    /// Queues one load per decorate entry, each callback capturing its own dinfo. An entry without
    /// a grass name ends the method, so entries after it are not loaded.
    /// </summary>
    protected virtual void MakeDecorate(Cube cube)
    {
        List<DecorateInfo> decList = cube.baseData.decorates;


        for (int i = 0; i < decList.Count; i++)
        {
            DecorateInfo dinfo = decList[i];
            if (dinfo.grassName == null || dinfo.grassName == string.Empty)
            {
                return;
            }
            LoadResourceTask assetTask = AssetsManagerFor5.Instance.AddAssetTask(dinfo.grassName + ".prefab", (o, userData) =>
            {
                ((GameObject)o).GetComponent<WallDecorate>().SetParent(cube.transform, dinfo.grassIndex);

            });
            assetTask.allowMultiPrefabInstances = true;
            groupTask.AddTask(assetTask);

        }
    }
    /// <summary>
    /// Nothing is loaded when the cube has no grass name; otherwise the grass is attached at
    /// grassIndex.
    /// </summary>
    protected virtual void MakeGrass(Cube cube)
    {
        if (cube.baseData.grassName == null || cube.baseData.grassName == string.Empty)
        {
            return;
        }
        LoadResourceTask assetTask = AssetsManagerFor5.Instance.AddAssetTask(cube.baseData.grassName + ".prefab", (o, userData) =>
        {
            ((GameObject)o).GetComponent<WallDecorate>().SetParent(cube.transform, cube.baseData.grassIndex);

        });
        assetTask.allowMultiPrefabInstances = true;
        groupTask.AddTask(assetTask);
    }

    /// <summary>
    /// Skipped on replay because the configs from the first load are still held;
    /// RemoveCurrentLevelAudio skips on replay for the same reason. The config name is "Sound" plus
    /// the type.
    /// </summary>
    protected virtual void LoadAudio()
    {
        if (Singleton<LevelMgr>.Instance.isReplay) {
            return;
        }
        LoadResourceTask assetTask = AudioManager.Instance.AddAudionSettingConfig("Sound" + this.LevelData.LevelType.ToString(), (AudionSettingConfig config) =>
        {
           Singleton<LevelMgr>.Instance.currLevelAuido.Add(config);
        });
        groupTask.AddTask(assetTask);
    }

    /// <summary>
    /// 激活关卡中物体，代替协程启动
    /// </summary>
    protected virtual void Excute()
    {
        // Runs only after every load has finished, so the controllers see complete cube, item and
        // platform lists.
        cubeCtrl.OnLine();
        ItemCtrl.OnLine();     
        plaControl.OnLine();
        characterControl.OnLine();
	    characterControl.PlayerCol.enabled = true;
        Singleton<EventManager>.Instance.DispatchEvent(EventID.LevelInitComplete);        
        Singleton<EventManager>.Instance.DispatchEvent(EventID.CurrentSceneComplete);
        Singleton<EventManager>.Instance.DispatchEvent(EventID.LevelLoadEnd);
        PlayAudio();
        // Scoring 0 opens the gate at once in levels with no items.
        LevelLifeTime.Instance.levelCtrl.PlayerScore(0);
    }

    /// <summary>
    /// A new GuidanceCtrl is created on every call. With no guide object name, nothing is loaded.
    /// Otherwise the guide panel and the guide object both join the group, so group completion
    /// waits for both.
    /// </summary>
    protected virtual void StartGuide() {
        guidanceCtrl = new GuidanceCtrl();
        string guideObjName  = string.Empty;
        guideObjName = LevelLifeTime.Instance.levelCtrl.LevelData.guideObjName;
        if (guideObjName == null || guideObjName == string.Empty) {
            return;
        }
		LoadResourceTask guidePanelTask=GuideUIPanel.OpenGuidePanel (()=>{
		});
		LoadResourceTask guideObjTask = AssetsManagerFor5.Instance.AddAssetTask(guideObjName + ".prefab", (o, userData) =>
		{
			guidanceCtrl.curGuideObj = (GameObject)o;
			guidanceCtrl.curGuideObj.transform.position = Vector3.zero;
			guidanceCtrl.guideBaisc = guidanceCtrl.curGuideObj.GetComponent<GuideBasic> ();
			guidanceCtrl.guideBaisc.StartGuide ();
		});
		groupTask.AddTask (guidePanelTask);
		groupTask.AddTask (guideObjTask);
		}

    /// <summary>
    /// Normal levels play a head clip whose end callback starts the cycle clip. Other types play a
    /// clip named after the type, with the part parsed from the type plus "Level" (Gravity gives
    /// GravityLevel) and falling back to NormalLevel.
    /// </summary>
    protected void PlayAudio()
    {
        if (LevelData.LevelType == GlobalConfig.LevelType.Normal)
        {
            AudionPlayElement info= AudioManager.Instance.PlayBGM(AudionClipName.Scene1_Background_Head.ToString(), GamePart.NormalLevel);
            if (info != null)
            {
                info.AddCallBack(DelayPlayCycle);
            }
          
        }
        else {

            AudioManager.Instance.PlayBGM(this.LevelData.LevelType.ToString(), GlobalHelper.ConvertStrToEnum<GamePart>(this.LevelData.LevelType + "Level", GamePart.NormalLevel));

        }
    }
    void DelayPlayCycle()
    {
        AudioManager.Instance.PlayCycleBGM(AudionClipName.Scene1_Background_Cycle.ToString());
    }
    /// <summary>
    /// Unregisters the log callback, then takes down guidance, balance, audio, character,
    /// platforms, cubes, items and camera. It destroys sleeping blocks and the gate;
    /// characterControl, folCamera and outGate must be set, as after a completed load.
    /// </summary>
    public virtual void OffLine()
    {
        BuglyAgent.UnregisterLogCallback(OnErrorCallback);
        Debug.Log("====================UnregisterLogCallback");
        if (BalanceCtrl != null)
        {
            BalanceCtrl.OffLine();
        }
		if(guidanceCtrl!=null)
		{
			guidanceCtrl.OffLine();
		}
        BalanceCtrl = null;
        
        RemoveCurrentLevelAudio();
        characterControl.OffLine();
        AudioManager.Instance.StopBGM (AudioManager.Instance.currBGM);
        plaControl.OffLine();
        cubeCtrl.OffLine();
        ItemCtrl.OffLine();
        folCamera.OffLine();
        for (int i = 0; i < BlockList.Count; i++) {
            GameObject.Destroy(BlockList[i].gameObject);
		}
		BlockList.Clear (); 
		levelLogic.Release();
        GameObject.Destroy(outGate.gameObject);

    }

    /// <summary>
    /// On replay the configs are kept for reuse; otherwise each recorded config is removed by name
    /// and the list is cleared.
    /// </summary>
    protected virtual void RemoveCurrentLevelAudio() {
        if (Singleton<LevelMgr>.Instance.isReplay)
        {
            return;
        }
        else
        {


            for (int i = 0; i < Singleton<LevelMgr>.Instance.currLevelAuido.Count; i++)
            {
                AudioManager.Instance.RemoveAudionSettingConfig(Singleton<LevelMgr>.Instance.currLevelAuido[i].name);
            }
            Singleton<LevelMgr>.Instance.currLevelAuido.Clear();
        }

    }
    /// <summary>
    /// Sets isReplay first so audio is neither reloaded nor removed. The level is reset in place,
    /// and a fresh group holds only the guide loads; its completion calls callBack with true.
    /// </summary>
    public virtual void ReplayCurLevel(System.Action<bool> callBack)
    {
        Singleton<LevelMgr>.Instance.isReplay = true;

        ResetCurLevel();
        groupTask = new LoadResourceTaskGroup(() =>
        {
            if (callBack != null)
            {
                callBack(true);
            }

        });
        StartGuide();
        groupTask.StartUpdate();
    }
    /// <summary>
    /// Restores run state without reloading: counters, gate, gravity, logic and items. Balance
    /// levels move cubes, gate and items back to their level-data positions. Destroyed and visible
    /// cubes are restored, guidance restarts, platforms are rebuilt and the camera size returns to
    /// 8.
    /// </summary>
    protected virtual void ResetCurLevel()
    {
        UIManager.Instance.loadingLevelPanel.ShowLoading();
        folCamera.ResetInfo();
        levelComplete = false;
        isPrefect = false;
        UsedCubeNum = 0;
        totalScore = 0;
        curTropyh = GlobalConfig.TrophyType.Nothing;
        outGate.ResetInfo();
        folCamera.bgCamera.transform.localPosition = Vector3.zero;
        if (this.LevelData.LevelType == GlobalConfig.LevelType.Gravity)
        {
            gravityConvter.Reset();
        }
        levelLogic.ResetCurLevel();
        foreach (Item item in ItemCtrl.ItemList)
        {
            item.ResetInfo();
        }
        #region 跷跷板更新
        if (this.LevelData.LevelType == GlobalConfig.LevelType.Balance)
        {
            BalanceCtrl.ResetInfo();
            foreach (Cube item in cubeCtrl.allCubeList)
            {
                item.transform.position = item.baseData.position;
            }
            outGate.transform.position = outGate.GetComponent<ConfigurableObject>().baseData.position;
            foreach (Item item in ItemCtrl.ItemList)
            {
                item.transform.position = item.baseData.position;
            }
        }
        #endregion
        #region 透明方块copy
        // Visible-cube entries are removed from allCubeList; walking backwards keeps RemoveAt from
        // skipping the next element.
        for (int i = cubeCtrl.allCubeList.Count - 1; i >= 0; i--)
        {
            if (cubeCtrl.allCubeList[i] is CubeVisible)
            {
                cubeCtrl.allCubeList.RemoveAt(i);
            }

        }
        #endregion
        #region 复原破碎方块
        foreach (Cube item in cubeCtrl.destroiedDestroiableCube)
        {
            ((CubeDestroyable)item).ResetInfo();
        }
        foreach (Cube item in cubeCtrl.allCubeList)
        {
            if (item is CubeDestroyable)
            {
                ((CubeDestroyable)item).ResetInfo();
            }
         
        }
        cubeCtrl.destroiedDestroiableCube.Clear();
        #endregion
        #region 复原透明方块
        foreach (CubeVisible item in cubeCtrl.visibleCubeList)
        {
            item.ResetInfo();
        }
        #endregion
        guidanceCtrl.OffLine();
		guidanceCtrl.OnLine ();
        LevelLifeTime.Instance.levelCtrl.cubeCtrl.ReCreatePlatform();
        LevelLifeTime.Instance.levelCtrl.plaControl.FindPlatformLink();
        CurrMainCamera.mainCamera.orthographicSize = 8;
        UPDLevel.instance.isAddCubes = false;
        UPDLevel.instance.ResetInfo();
        UPDLevel.instance.StartDispalyLoadEnd();
        UIManager.Instance.loadingLevelPanel.CloseLoading();
        UPDLevel.instance.canNotDragBlock = true;
        characterControl.Reset();
        Singleton<EventManager>.Instance.DispatchEvent(EventID.ProcessCurLevel);
    }
    /// <summary>
    /// Freezes the animator with speed 0 and hides the guide panel while a guide is active.
    /// </summary>
    public void PauseGame()
    {
        
        LevelLifeTime.Instance.pauseGame = true;
        characterControl.PauseMove();
        characterControl.animator.speed = 0;
        if (guidanceCtrl != null && guidanceCtrl.guideBaisc != null)
        {
            GuideUIPanel panel = UIManager.Instance.GetPanelDecorator<GuideUIPanel>(true);
            if (panel != null) {
                panel.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Mirrors PauseGame: restores animator speed 1, resumes movement and shows the guide panel
    /// again.
    /// </summary>
    public void ContinueGame()
    {
        
        LevelLifeTime.Instance.pauseGame = false;
        characterControl.RecoverMove(false);
        characterControl.animator.speed = 1;
        if (guidanceCtrl != null && guidanceCtrl.guideBaisc != null)
        {
            GuideUIPanel panel = UIManager.Instance.GetPanelDecorator<GuideUIPanel>(true);
            if (panel != null)
            {
                panel.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Forwards the tick to levelLogic once OnLine has created it.
    /// </summary>
    public void OnUpdate() {
        if (levelLogic != null)
        {
            levelLogic.Update();
        }
    }
}
