/*
 * Tracks the current stage and level and switches to the level scene. A normal level is entered by
 * id from config and user tables, while a guide level builds config objects in place that point at
 * guide data chosen by the saved guide index. Guide hint settings read and write the saved game
 * data directly. OpenNextStage advances the current stage.
 */
using System.Collections.Generic;
using UnityEngine;

using Excel2Json;
using Proto;
using Utility;
using Object = UnityEngine.Object;

public class LevelMgr : Singleton<LevelMgr> {
    public StageConfig curStage;
    public bool isReplay;
    public LevelConfig curLevel;
    public CustomLevelInfo curCusLevelInfo;
    public string curLevelName;
    public ULevel curUlevel;
    public int guideIndex;
    public int adsRewardType;
    public bool isNewStage;

    /// <summary>
    /// Reads and writes the saved game data directly, so the value persists with it rather than in
    /// this manager.
    /// </summary>
    public bool isGuideHint {
        get { return GameSaveManager.Instance.gameData.isGuideHint; }
        set { GameSaveManager.Instance.gameData.isGuideHint = value; }
    }

    public List<int> guideHint {
        get { return GameSaveManager.Instance.gameData.guideHintLevelType; }
    }
    public bool FromLevel;
    public List<AudionSettingConfig> currLevelAuido=new List<AudionSettingConfig>();
    /// <summary>
    /// Looks up the level config, its stage, the user record and the localized name before
    /// switching scenes, so the level scene can read them from here.
    /// </summary>
    public void EnterLevel(int levelid)
    {
        //获取关卡数据
        curLevel = Singleton<RTDataManager>.Instance.GD_Level[levelid];
        curStage = Singleton<RTDataManager>.Instance.GD_Stage[curLevel.inStage];

        curUlevel = Singleton<RTDataManager>.Instance.UD_Level[levelid];
        curLevelName = Singleton<RTDataManager>.Instance.GetLanguageTxtById(curLevel.levelDescription);
        // Online, StoryLevelEnter has already spent the stamina on the server; only an offline
        // entry waits for the next login.
        if (!Singleton<PlayerMgr>.Instance.isInternet)
        {
            Singleton<SyncDataManager>.Instance.SendBehavior(SyncData.BehaviorType.EnterLevel, new List<object> { levelid });
        }
        SingletonMonoBehaviour<ChangeSceneController>.Instance.SwitchScene(BaseScene.SceneId.Level);
        Singleton<EventManager>.Instance.DispatchEvent(EventID.EnterScene);
    }
    /// <summary>
    /// Returns whether a guide level was started; when guideIndex is beyond 1, the guide flag is
    /// cleared and nothing loads.
    /// </summary>
    public bool EnterGuideLevel()
    {
        curStage = new StageConfig();
        curStage.ID = GlobalConfig.startStageId;
        curLevel = new LevelConfig();
        curLevel.inStage = GlobalConfig.startStageId;
        
        {
            // More than five user level records force guideIndex to 4, which lands in the default
            // branch; for example, 6 records skip the guide.
            if (Singleton<RTDataManager>.Instance.UD_Level.Count > 5)
            {
                GameSaveManager.Instance.gameData.guideIndex = 4;
            }
        }
        switch (GameSaveManager.Instance.gameData.guideIndex)
        {
            case 0:
                curLevel.levelData = "Guide0_0_0";
                break;
            case 1:
                curLevel.levelData = "Guide0_0_1";
                break;
            default:
                Singleton<RTDataManager>.Instance.isGuide = false;
                return false;
        }
        Singleton<RTDataManager>.Instance.isGuide = true;
        // The next level is set to the start stage id, the same value used for the stage.
        curLevel.nextLevel = GlobalConfig.startStageId;
        SingletonMonoBehaviour<ChangeSceneController>.Instance.SwitchScene(BaseScene.SceneId.Level);
        return true;
    }

    public LevelMgr()
    {
    }

    /// <summary>
    /// Moves to the next stage by id, for example from 3 to 4, only if it exists and its startLevel
    /// is not -1; isNewStage is set even when nothing moves.
    /// </summary>
    public void OpenNextStage()
    {
        isNewStage = true;
        //扩展stage
        if (Singleton<RTDataManager>.Instance.GD_Stage.ContainsKey(curStage.ID+1))
        {
            if (Singleton<RTDataManager>.Instance.GD_Stage[curStage.ID+1].startLevel != -1)
            {
                curStage = Singleton<RTDataManager>.Instance.GD_Stage[curStage.ID+1];
                curLevel = Singleton<RTDataManager>.Instance.GD_Level[curStage.startLevel];
            }
        }
    }

    public void LoadLevelByName(string DataName)
    {
    }

    void LoadLevelDataComplete(UnityEngine.Object o,object userData)
    {
        
    }
}
