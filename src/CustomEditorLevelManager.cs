/*
 * Drives the custom level editor through a static instance set in Awake, which holds the grid
 * size, level type, skin choices, the player and gate parts, the editing mode and the run state.
 * StartEL must supply the panels first. StarEditorLevel then sizes the camera and grid and reloads
 * skins and models through AlaterLevelType. The saved parts are rebuilt only in that method's
 * completion callback, because saved player and gate entries move parts that callback creates.
 * Editing goes through swappable mode objects updated each frame, GetEditorLevelData snapshots the
 * placed parts, and SaveLevelData stores the level JSON gzipped and Base64-encoded.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility;
using System;
using Excel2Json;

public class CustomEditorLevelManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; other editor scripts, such as the balance tool, read the current manager
    /// through it.
    /// </summary>
    public static CustomEditorLevelManager instance;
    /// <summary>
    /// Grid width and height in cells, copied from the level data's Line and Row when editing
    /// starts.
    /// </summary>
    public int wide;
    public int high;
    public GlobalConfig.LevelType LevelType;
    public FollowCamera followCamera;
    public SpriteRenderer gridRend;
    public Camera wordCame;
    public PartObj playerPatr;
    public PartObj doorPatr;    
    public BetaRunManager betaRun;
    public RLevelUndoManager undoManager;
    public EditorLevelPanel editorLevelUI;
    [HideInInspector]
    public EditorLevelModePanel uipabel;
    public BackGroundCtrl backGround;
    public long startTime;
    /// <summary>
    /// Level being edited; AlaterLevelType reads its bgSkinID, so this must be set before that
    /// method runs.
    /// </summary>
    public CusLevelSaveInfo cusLevelInfo;
    REditorLevelInput inputManager;    
    [HideInInspector]
    public RunLevelType runLevelType;
    public ModeType currModeType;
    EditorLevelMode currMode;
    public EditorPartObjCtl partCtl;
    public bool isUpdate;
    public AudionSettingConfig currLevelAudion;
    /// <summary>
    /// Run states keyed by run type; Awake registers Test, Pass, Challenge and EditorPass only, and
    /// AlaterRunType looks its argument up here.
    /// </summary>
    Map<RunLevelType, CusRunTypeStateBasic> cusRunState = new Map<RunLevelType, CusRunTypeStateBasic>();
    CusRunTypeStateBasic m_currRunType;
    [HideInInspector]
    public List<CustomEditorLevelManager.UseSkinConfig> configs = new List<CustomEditorLevelManager.UseSkinConfig>();
    public List<LevelSkinConfig> currUseSkin = new List<LevelSkinConfig>();
    public LevelSkinConfig bgSkinConfig;
    public LevelSkinConfig gateSkin;

    [Serializable]
    public class UseSkinConfig
    {
        public EditorLevelConfig editirLevelConfig;
        public LevelSkinConfig skinConfig;
    }
    public enum ModeType
    {
        Idle,
        Brush,
        Eraser,
        Select,
        Bate
    }
    public enum RunLevelType
    {
       Test,
       Pass,
       Challenge,
       Play,
       EditorPass,
       Edit
    }
    /// <summary>
    /// One reusable mode object per ModeType; Awake fills in all five.
    /// </summary>
    Dictionary<ModeType, EditorLevelMode> mode = new Dictionary<ModeType, EditorLevelMode>();

    public CusRunTypeStateBasic currRunType
    {
        get { return m_currRunType; }
    }
    public void UndoCode()
    {
        undoManager.PerformUndo();
    }

    /// <summary>
    /// Both tables are filled here, so AlaterMode and AlaterRunType can be used right afterwards.
    /// The editor starts in Idle until StarEditorLevel switches to Brush.
    /// </summary>
    private void Awake()
    {
        instance = this;
        partCtl = new EditorPartObjCtl(this);
        undoManager = new RLevelUndoManager();
        inputManager = new REditorLevelInput(this);
        mode.Add(ModeType.Idle,new IdleMode());
        mode.Add(ModeType.Brush, new BrushMode());
        mode.Add(ModeType.Eraser, new EraserMode());
        mode.Add(ModeType.Bate, new BateMode());
        mode.Add(ModeType.Select, new SelectMode());
        AlaterMode(ModeType.Idle);
        cusRunState.Add(RunLevelType.Test,new CusTestRunState());
        cusRunState.Add(RunLevelType.Pass,new CusPassRunState());
        cusRunState.Add(RunLevelType.Challenge,new CusChallengeRunState());
        cusRunState.Add(RunLevelType.EditorPass, new CusEditorPassRunState());

        EventManager.Instance.AddEventListener(EventID.LevelSkinAlater, LevelSkinAlater);
    }
    /// <summary>
    /// data[0] must be a LevelSkinConfig; only one whose brush type matches the current background
    /// replaces it, and other brush types are ignored here.
    /// </summary>
    void LevelSkinAlater(params object[] data)
    {
        var configData = (LevelSkinConfig)data[0];
        if (configData.brushType== bgSkinConfig.brushType)
        {
            bgSkinConfig = configData;
            SetBGOBJ();
        }
    }
    /// <summary>
    /// Removes the event handler so a destroyed manager is no longer called, and drops the level's
    /// audio settings only while the audio manager is still initialised.
    /// </summary>
    public void OnDestroy()
    {
        EventManager.Instance.RemoveEventListener(EventID.LevelSkinAlater, LevelSkinAlater);
        partCtl.CloasEditorPartObjCtl();
        if (currLevelAudion != null && SingletonMonoBehaviour<AudioManager>.isInit)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.RemoveAudionSettingConfig(currLevelAudion.name);
        }
    }
    /// <summary>
    /// Must run before StarEditorLevel, because loading a level calls into the mode panel stored
    /// here.
    /// </summary>
    public void StartEL(EditorLevelPanel uipabel)
    {
        editorLevelUI = uipabel;
        this.uipabel = uipabel.editorLevelPanel;
    }

    /// <summary>
    /// ResetLevel is sent first so listeners clear the previous level before the new sizes and
    /// parts are set.
    /// </summary>
    public void StarEditorLevel(CusLevelSaveInfo cusLevelInfo) {
        EventManager.Instance.DispatchEvent(EventID.ResetLevel, new object[0]);
        isUpdate = true;
        this.cusLevelInfo = cusLevelInfo;
        wide = cusLevelInfo.levelData.Line;
        high = cusLevelInfo.levelData.Row;       
        followCamera.SetMapSize(wide, high, GlobalConfig.LevelType.Normal);
        // Cells sit on integer coordinates 0 to wide-1, so the centre is at (wide-1)/2. For wide
        // 10 and high 6, the sprite is 10.1 by 6.1 and its parent goes to (4.5, 2.5).
        gridRend.size = new Vector2(wide +0.1f, high + 0.1f);        
        gridRend.transform.parent.position = new Vector3(wide / 2f - 0.5f, high / 2f - 0.5f);
         LoadLevelDataInfo(cusLevelInfo.levelData);
        startTime = SystemTime.Instance.systemCurrTime;        
        AlaterMode(ModeType.Brush);
    }
    /// <summary>
    /// Entries whose prefab name holds Player or Gate get -1 or -2; a name holding both ends at -2.
    /// Positive IDs go through their editor config to a skin, and zero uses the entry's own skinId.
    /// A negative ID moves the existing part whose GUID is the negated value (1 for the player, 2
    /// for the gate) instead of creating one.
    /// </summary>
    void LoadLevelDataInfo(LevelData data)
    {
        AlaterLevelType(data.LevelType, ()=> {
            for (int i = 0; i < data.baseDataList.Count; i++)
            {            
                BaseData item = data.baseDataList[i];
                int index = item.prefabName.IndexOf("Player");
                if (index >= 0)
                {
                    item.eLevelId = -1;
                }
                index = item.prefabName.IndexOf("Gate");
                if (index >= 0)
                {
                    item.eLevelId = -2;
                }
                if (item.eLevelId > 0)
                {
                    EditorLevelConfig editor = ConfigDataManager.Instance.GetConfigData<EditorLevelConfig>(item.eLevelId);
                    LevelSkinConfig skin = ConfigDataManager.Instance.GetConfigData<LevelSkinConfig>(editor.skinID);
                    partCtl.InstancePartObj(item, skin, item.position);
                }
                else if (item.eLevelId == 0)
                {
                    LevelSkinConfig skin = ConfigDataManager.Instance.GetConfigData<LevelSkinConfig>(item.skinId);
                    partCtl.InstancePartObj(item, skin, item.position);
                }
                else
                {
                    int objKey = item.eLevelId * -1;
                    PartObj po = partCtl.GetPartObjForGUID(objKey);
                    if (po != null)
                    {
                        po.MoveRanderPart(item.position);
                        po.CalculatePositions();
                    }
                    else
                    {
                        // No part has that GUID, so the entry is only logged and skipped.
                        Debug.Log(objKey);
                    }
                }
            }
            uipabel.ShowTween();
        });
    }

    /// <summary>
    /// Gathers the configs for the type and picks the background and gate skins. It then rebuilds
    /// the cube and part models and places fresh player and gate parts before running callBack. The
    /// loading panel stays up until the innermost callback finishes.
    /// </summary>
    public void AlaterLevelType(GlobalConfig.LevelType levelType,Action callBack)
    {
        SingletonMonoBehaviour<UIManager>.Instance.loadingLevelPanel.ShowLoading();
        uipabel.brushPanel.CloseShoping();
        LevelType = levelType;
        int type = (int)levelType;
        configs.Clear();
        var skinConfigs = ConfigDataManager.Instance.GetConfigDataDictionary<EditorLevelConfig>();
        EditorLevelConfig gateConfig = new EditorLevelConfig();
        if (cusLevelInfo.levelData.bgSkinID != 0)
        {
            bgSkinConfig = ConfigDataManager.Instance.GetConfigData<LevelSkinConfig>(cusLevelInfo.levelData.bgSkinID);
        }
        for (int i = 0; i < skinConfigs.Count; i++)
        {
            for (int j = 0; j < skinConfigs[i].belongsLevel.Length; j++)
            {
                // A config that lists the same type twice is added twice.
                if (skinConfigs[i].belongsLevel[j] == type)
                {
                    var skinConfig = ConfigDataManager.Instance.GetConfigData<LevelSkinConfig>(skinConfigs[i].skinID);
                    switch (skinConfigs[i].brushType)
                    {
                        // Brush type 6 supplies the default background, used only when the level
                        // has no saved background ID.
                        case 6:
                            if (cusLevelInfo.levelData.bgSkinID==0)
                            {
                                bgSkinConfig = skinConfig;                              
                            }
                            break;
                        // Brush type 4 marks the gate; with no such config, gateConfig stays the
                        // blank instance made above and its skinID is looked up as it is.
                        case 4:
                            gateConfig = skinConfigs[i];
                            break;                       
                        default:
                            break;
                    }
                    configs.Add(new UseSkinConfig { editirLevelConfig = skinConfigs[i], skinConfig = skinConfig});
                }
            }
        }
        gateSkin = ConfigDataManager.Instance.GetConfigData<LevelSkinConfig>(gateConfig.skinID);
        partCtl.AlaterCubeObjcet(PlayerMgr.Instance.playerItemMar.playerSkin.ID,() => {
            partCtl.InitModel(()=> {
                // Integer division snaps to a cell: for wide 9 and high 5, the player goes to (4,
                // 2) and the gate to (5, 2).
                Vector2 pos = new Vector2(wide / 2, high / 2);
                playerPatr = partCtl.InstancePartObj(PlayerMgr.Instance.playerItemMar.playerSkin, pos);
                // LoadLevelDataInfo and GetEditorLevelData find these two parts by the fixed GUIDs
                // 1 and 2; each part also lists the other in its exclude set.
                playerPatr.partGUID = 1;
                doorPatr = partCtl.InstancePartObj(gateSkin, pos + Vector2.right);
                doorPatr.partGUID = 2;
                playerPatr.excludePartGUID.Add(doorPatr.partGUID);
                doorPatr.excludePartGUID.Add(playerPatr.partGUID);
                if (levelType == GlobalConfig.LevelType.Gravity)
                    doorPatr.InitGateRota(cusLevelInfo.levelData.gateGravity);
                SetBGOBJ();
                CustomEditorLevelCamera.Instance.Center(false);
                if (callBack!=null)
                {
                    callBack();
                }
                
                EventManager.Instance.DispatchEvent(EventID.LevelTypeAlter, new object[0]);
                SingletonMonoBehaviour<UIManager>.Instance.loadingLevelPanel.CloseLoading();
            });
        });
        // Runs right after the model chain is started, not inside its callbacks. The audio config
        // is swapped only when its name, "Sound" plus the type, differs, and the old config is
        // removed first.
        if (currLevelAudion == null || currLevelAudion.name != "Sound" + levelType)
        {
            if (currLevelAudion != null)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.RemoveAudionSettingConfig(currLevelAudion.name);
            }
            SingletonMonoBehaviour<AudioManager>.Instance.AddAudionSettingConfig("Sound" + levelType.ToString(), (AudionSettingConfig config) => {
                currLevelAudion = config;
            });
        }
    }
    /// <summary>
    /// Writes the chosen background ID back into the level data so it is saved, then shows that
    /// background's model.
    /// </summary>
    public void SetBGOBJ()
    {
        cusLevelInfo.levelData.bgSkinID = bgSkinConfig.ID;
        backGround.SetBackGround(partCtl.GetPatrModel(bgSkinConfig.partName));
    }

    /// <summary>
    /// The run type must be one of the four registered in Awake.
    /// </summary>
    public void AlaterRunType(RunLevelType runLevelType,CusLevelSaveInfo levelSaveInfo)
    {
        this.runLevelType = runLevelType;       
        m_currRunType = cusRunState[runLevelType];
        m_currRunType.StartRun(levelSaveInfo);
    }

    /// <summary>
    /// Does nothing until StarEditorLevel sets isUpdate.
    /// </summary>
    void Update () {
        if (!isUpdate) return;
        if (currMode != null)
        {
            currMode.UpdateMode();
        }
        if (followCamera.gameObject.activeSelf)
        {
            followCamera.OnUpdate();
        }       
	}

    /// <summary>
    /// Leave on the old mode always runs before Enter on the new one; choosing the current mode
    /// again runs both on the same object.
    /// </summary>
    public void AlaterMode(ModeType modeType)
    {        
        if (currMode != null)
        {
            currMode.Leave();
        }
            
        currModeType = modeType;
        currMode = mode[modeType];
        currMode.Enter();
    }

    /// <summary>
    /// Works on a copy of the level info. The copy's part list is replaced with the controller's
    /// current parts, and the player position is taken from the part with GUID 1, which must exist.
    /// </summary>
    public CusLevelSaveInfo GetEditorLevelData()
    {
        CusLevelSaveInfo cusLeveSaveInfo = cusLevelInfo.Copy();
        var data = cusLeveSaveInfo.levelData;
        data.baseDataList.Clear();
        data.baseDataList = partCtl.GetBascData();
        data.PlayerPos = partCtl.GetPartObjForGUID(1).pos;
        data.LevelType = LevelType;
        cusLeveSaveInfo.levelData = data;
        return cusLeveSaveInfo;
    }

    /// <summary>
    /// First registers the current level info and saves, then marks saveInfo as not passed. Its
    /// level JSON is UTF-8 encoded, gzipped and Base64-encoded, stored under its GUID, and only
    /// then are listeners told.
    /// </summary>
    public void SaveLevelData(CusLevelSaveInfo saveInfo)
    {
        Singleton<CusLevelMgr>.Instance.allMySpaceLevelSaveInfo.AddLevelInfo(cusLevelInfo, false);
        saveInfo.levelStateType = CusLevelSaveInfo.LevelStateType.NoPass;
        Singleton<CusLevelMgr>.Instance.SaveLevelData();
         string json = saveInfo.levelDataJson;
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
        bytes= Singleton< ZipTool>.Instance.GZipData(bytes, 7);
        json = Convert.ToBase64String(bytes);
        Singleton<CusLevelMgr>.Instance.cusLevelSaveData.AddDataInfo(saveInfo.levelGUID,json);
        EventManager.Instance.DispatchEvent(EventID.CusLevelInfoAlter, new object[] { saveInfo });

    }
    public void SaveTextrue(Texture2D bigTexture,Texture2D smallTexture, Action callBack)
    {
        Singleton<CusLevelMgr>.Instance.SaveTexture2D(cusLevelInfo,bigTexture,smallTexture, callBack);
    }
    /// <summary>
    /// Opening an existing level turns it into a new local level for the current player. The
    /// analytics call reads the old GUID before a fresh "[Local]" GUID replaces it, and isSave is
    /// cleared.
    /// </summary>
    public void LoadCusLevelSaveInfo(CusLevelSaveInfo cusLevelInfo)
    {
        EventManager.Instance.DispatchEvent(EventID.ResetLevel, new object[0]);
        Singleton<TalkingDtatTools>.Instance.ELoadExistLevel(cusLevelInfo.levelGUID);
        cusLevelInfo.levelGUID = "[Local]" + UtilTools.GetGUID();
        cusLevelInfo.playerGUID = Singleton<PlayerMgr>.Instance.playerGUID;
        cusLevelInfo.playerName = Singleton<PlayerMgr>.Instance.playerName;
        cusLevelInfo.isSave = false;
        instance.StarEditorLevel(cusLevelInfo);
    }

    /// <summary>
    /// Returns the skin of the first config with the same brush type, or the type's default when
    /// none matches.
    /// </summary>
    public LevelSkinConfig GetUseSkin(LevelSkinConfig skinConfig)
    {
        for (int i = 0; i < configs.Count; i++)
        {
            if (configs[i].editirLevelConfig.brushType == skinConfig.brushType)
            {
                return configs[i].skinConfig;
            }
        }
        return default(LevelSkinConfig);
    }

}

public static class CustomExtension
{
    /// <summary>
    /// 判断是否相等（精度0.01）
    /// </summary>
    /// <param name="myV"></param>
    /// <param name="targetV"></param>
    /// <returns></returns>
    public static bool Equally(this Vector2 myV,Vector2 targetV)
    {
        
        // Both components must differ by strictly less than 0.01: (1.005, 2) matches (1, 2), but
        // (1.01, 2) does not.
        if (Mathf.Abs(myV.x - targetV.x) < 0.01 && Mathf.Abs(myV.y - targetV.y) < 0.01)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Rounds x and y to the nearest cell and drops z. Mathf.RoundToInt sends halves to the even
    /// integer, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    public static Vector2 IntV3To2(this Vector3 v3)
    {
        return new Vector2(
             Mathf.RoundToInt(v3.x),
             Mathf.RoundToInt(v3.y)
          );
    }
    /// <summary>
    /// Vector2 is a struct, so only the returned copy is rounded and the caller's vector is
    /// unchanged.
    /// </summary>
    public static Vector2 IntV2(this Vector2 myV)
    {
        myV.x = Mathf.RoundToInt(myV.x);
        myV.y = Mathf.RoundToInt(myV.y);
        return myV;
    }
    /// <summary>
    /// Rounds the world position, not the local one.
    /// </summary>
    public static Vector2 GetTransformV2(this Transform tran)
    {
        return new Vector2(

            Mathf.RoundToInt(tran.position.x),
            Mathf.RoundToInt(tran.position.y)
            );
    }
}
