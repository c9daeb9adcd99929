using System;
using System.Collections.Generic;
using Excel2Json;
using UnityEngine;
using Utility;

/// <summary>
/// 运行时数据：由配置表整理出的关卡、章节、商品与常量，存档中的剧情关卡进度（UD_Level），以及语言文字。
/// </summary>
public class RTDataManager : Singleton<RTDataManager>
{
    public Dictionary<int, LevelConfig> GD_Level = new Dictionary<int, LevelConfig>();
    public Dictionary<int, StageConfig> GD_Stage = new Dictionary<int, StageConfig>();
    public Dictionary<int, ShopConfig> GD_StoreConfig = new Dictionary<int, ShopConfig>();
    //玩家的剧情关卡记录
    public Dictionary<int, ULevel> UD_Level = new Dictionary<int, ULevel>();
    public ConstantConfig constant;
    //正在进行新手引导
    public bool isGuide;

    /// <summary>
    /// 登录前的数据：读取本机设置与常量表，加载所设语言的字体与图集
    /// </summary>
    public void InitSettingData()
    {
        GameSaveManager.Instance.ReadSetting();
        constant = Singleton<ConfigDataManager>.Instance.GetConfigData<ConstantConfig>(1);
        LoadLanguageAssets(null);
    }

    /// <summary>
    /// The font and the sprite atlas of the language set in the settings, as GameMgr's language
    /// setting names them; callBack runs once both are in GameMgr.
    /// </summary>
    public void LoadLanguageAssets(Action callBack)
    {
        GameMgr gameMgr = UnityEngine.Object.FindObjectOfType<GameMgr>();
        LanguageSettimngConfig.SettingInfo info = gameMgr == null || gameMgr.languageSetting == null ? null
            : gameMgr.languageSetting.GetSettingInfo(GameSaveManager.Instance.localSettingData.languageSet);
        if (info == null)
        {
            if (callBack != null)
                callBack();
            return;
        }
        LoadResourceTaskGroup group = SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetsGroup(callBack);
        group.AddTask(SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(info.fontName + ".ttf", (obj, userData) => {
            gameMgr.curFont = obj as Font;
        }));
        group.AddTask(SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(info.textrueName + ".prefab", (obj, userData) => {
            GameObject atlas = obj as GameObject;
            if (atlas != null)
            {
                // The atlas is kept across scenes, as the font is, until another language's replaces it.
                if (gameMgr.curLanguageAtlas != null)
                    UnityEngine.Object.Destroy(gameMgr.curLanguageAtlas.gameObject);
                UtilTools.SetDontDestroyOnLoad(atlas);
                gameMgr.curLanguageAtlas = atlas.GetComponent<UIAtlas>();
            }
        }));
        group.StartUpdate();
    }

    /// <summary>
    /// Fills the tables from ConfigDataManager and reads the progress back from the save: story
    /// level records, stamina and gold. A new save starts with full stamina, the default character
    /// skin and the first level of the first stage open.
    /// </summary>
    public void InitData()
    {
        ConfigDataManager configData = Singleton<ConfigDataManager>.Instance;
        GD_Level.Clear();
        foreach (LevelConfig config in configData.GetConfigDataDictionary<LevelConfig>())
        {
            GD_Level[config.ID] = config;
        }
        GD_Stage.Clear();
        foreach (StageConfig config in configData.GetConfigDataDictionary<StageConfig>())
        {
            GD_Stage[config.ID] = config;
        }
        GD_StoreConfig.Clear();
        foreach (ShopConfig config in configData.GetConfigDataDictionary<ShopConfig>())
        {
            GD_StoreConfig[config.ID] = config;
        }

        bool isNew = !GameSaveManager.Instance.IsSaveExist();
        GameSaveManager.Instance.Read();
        GameData data = GameSaveManager.Instance.gameData;
        if (isNew)
        {
            data.stamina = constant.staminaMax;
            data.lastStaminaChangeTime = Singleton<SystemTime>.Instance.GetNowSystemDateTime();
            data.playerSkinID = constant.playerSkin;
        }

        UD_Level.Clear();
        for (int i = 0; i < data.ulevelList.Count; i++)
        {
            UD_Level[data.ulevelList[i].id] = data.ulevelList[i];
        }
        StageConfig startStage;
        if (GD_Stage.TryGetValue(GlobalConfig.startStageId, out startStage) && !UD_Level.ContainsKey(startStage.startLevel))
        {
            AddULevel(startStage.startLevel);
            UD_Level[startStage.startLevel].curTrophy = GlobalConfig.TrophyType.UnLock;
        }

        Singleton<PlayerMgr>.Instance.StaminaMgr.CheckLastOutGame(data);
        Singleton<PlayerMgr>.Instance.GoldMgr.SetGold(data.gold);
    }

    /// <summary>
    /// A new record starts at Nothing, which LevelCtrl raises to UnLock when the level before is
    /// cleared.
    /// </summary>
    public void AddULevel(int levelId)
    {
        ULevel ulevel = new ULevel();
        ulevel.id = levelId;
        ulevel.curTrophy = GlobalConfig.TrophyType.Nothing;
        UD_Level.Add(levelId, ulevel);
    }

    public LevelConfig GetLevelByLevelId(int levelId)
    {
        return GD_Level[levelId];
    }

    public List<LevelConfig> GetLevelsByStageID(int stageId)
    {
        List<LevelConfig> levels = new List<LevelConfig>();
        foreach (LevelConfig config in GD_Level.Values)
        {
            if (config.inStage == stageId)
            {
                levels.Add(config);
            }
        }
        return levels;
    }

    /// <summary>
    /// Text of the language set in the settings; args fill its {0}, {1}... An id missing from the
    /// table gives the id itself.
    /// </summary>
    public string GetLanguageTxtById(int id, params string[] args)
    {
        LanguageConfig config = Singleton<ConfigDataManager>.Instance.GetConfigData<LanguageConfig>(id);
        if (config == null)
        {
            return id.ToString();
        }
        LocalSettingData setting = GameSaveManager.Instance.localSettingData;
        string txt = config.GetText(setting == null ? LanguageSetting.Chinese : setting.languageSet);
        return args.Length > 0 ? string.Format(txt, args) : txt;
    }

    /// <summary>
    /// Grants a bought shop item by its type: 1 stamina, 2 gold, 3 hints (num of each), 4 no ads,
    /// 5 a day of unlimited stamina, 6 the skin extraValue[1]. The price is paid by the caller.
    /// </summary>
    public void StoreBuySomething(int shopId)
    {
        ShopConfig config;
        if (!GD_StoreConfig.TryGetValue(shopId, out config))
        {
            return;
        }
        PlayerMgr player = Singleton<PlayerMgr>.Instance;
        switch (config.type)
        {
            case 1:
                player.StaminaMgr.AddStamina(config.num);
                break;
            case 2:
                player.GoldMgr.AddGold(config.num);
                break;
            case 3:
                GameSaveManager.Instance.gameData.hintCount += config.num;
                break;
            case 4:
                GameSaveManager.Instance.gameData.noAD = true;
                break;
            case 5:
                player.StaminaMgr.StaminaNoConfine();
                break;
            case 6:
                player.playerItemMar.AddSkin(config.extraValue[1]);
                break;
        }
        GameSaveManager.Instance.SaveGameData();
        Singleton<EventManager>.Instance.DispatchEvent(EventID.SomethingChanged);
    }

    /// <summary>
    /// The loaded progress goes with the run-time data; InitData reads it again.
    /// </summary>
    public override void Dispose()
    {
        GameSaveManager.Instance.gameData = null;
        base.Dispose();
    }
}
