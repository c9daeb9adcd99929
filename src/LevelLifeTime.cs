using System.Collections.Generic;
using UnityEngine;
using Utility;

/// <summary>
/// The level scene's object. It opens the level HUD, loads the level data of LevelMgr's current
/// level (or takes the data that an editor run hands it in levelData before its first frame),
/// makes the controller that LevelData.levelCtr names and runs its steps every frame. It holds the
/// scene parts the level reads: the background, the assist line and the drag mask.
/// </summary>
public class LevelLifeTime : MonoBehaviour
{
    /// <summary> The level scene's object; null outside a level. </summary>
    public static LevelLifeTime Instance;

    public LevelCtrl levelCtrl;
    /// <summary> The level played; set before Start by an editor run, else loaded from curLevel.levelData. </summary>
    public LevelData levelData;
    /// <summary> While set, the level logic does not run and the player takes no taps. </summary>
    public bool pauseGame;
    public BackGroundCtrl bgCtrl;
    /// <summary> The dark mask behind the platforms reachable from a dragged cube. </summary>
    public SpriteRenderer tips;
    /// <summary> The grid line shown while a cube is dragged. </summary>
    public GameObject AssistLine;
    /// <summary> The assist line was switched on by its HUD button, so a drop does not hide it. </summary>
    public bool FromUIClick;

    List<IUpdater> updateCallbacks = new List<IUpdater>();

    void Awake()
    {
        Instance = this;
        // The scene's parts: the hint controller beside this component and the children below.
        LevelTipCtrl tipCtrl = Helper.AddOrGetComponent<LevelTipCtrl>(gameObject);
        if (tipCtrl.cube == null)
        {
            // The ghost cube that the hint copies to each solution cell.
            GameObject tip = NewPart("TipCube");
            tipCtrl.cube = tip.AddComponent<TipCube>();
            tipCtrl.cube.icon = tip.AddComponent<SpriteRenderer>();
            tipCtrl.cube.helpBianKuang = NewPart("helpBianKuang").AddComponent<SpriteRenderer>();
            tipCtrl.cube.helpBianKuang.transform.SetParent(tip.transform, false);
            tipCtrl.cube.indexSprites = new Sprite[0];
        }
        if (bgCtrl == null)
        {
            bgCtrl = NewPart("BackGround").AddComponent<BackGroundCtrl>();
        }
        if (AssistLine == null)
        {
            AssistLine = NewPart("AssistLine");
            AssistLine.AddComponent<SpriteRenderer>();
            AssistLine.SetActive(false);
        }
        if (tips == null)
        {
            tips = NewPart("DragTips").AddComponent<SpriteRenderer>();
            tips.enabled = false;
        }
        if (Camera.main == null)
        {
            // The scene's camera, which the level makes follow the player, with the background
            // camera under it.
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            Camera main = cam.AddComponent<Camera>();
            main.orthographic = true;
            cam.AddComponent<CurrMainCamera>();
            GameObject bg = new GameObject("BgCamera");
            bg.transform.SetParent(cam.transform, false);
            cam.AddComponent<FollowCamera>().bgCamera = bg.AddComponent<Camera>();
        }
    }

    GameObject NewPart(string partName)
    {
        GameObject go = new GameObject(partName);
        go.transform.SetParent(transform, false);
        return go;
    }

    /// <summary> The HUD opens first: the level reads it as it is built. </summary>
    void Start()
    {
        SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle("UPDLevel", PanelOpenType.PopUp, false, upd => Load());
    }

    void Load()
    {
        if (levelData != null)
        {
            Begin(levelData);
            return;
        }
        SingletonMonoBehaviour<UIManager>.Instance.loadingLevelPanel.ShowLoading();
        AssetsManagerFor5.Instance.AddAssetTask(Singleton<LevelMgr>.Instance.curLevel.levelData + ".asset", (o, userData) =>
        {
            if (o == null)
            {
                Debug.LogError("没有关卡数据：" + Singleton<LevelMgr>.Instance.curLevel.levelData);
                return;
            }
            Begin((LevelData)o);
        });
    }

    /// <summary>
    /// Makes the controller that the data names; it is set as levelCtrl before its OnLine, which
    /// reads it back through Instance.
    /// </summary>
    void Begin(LevelData data)
    {
        levelData = data;
        switch (data.levelCtr)
        {
            case LevelCtrType.GuideLevel:
                levelCtrl = new GuideLevelCtrl(data);
                break;
            case LevelCtrType.EditorLevel:
                levelCtrl = new EditorLevelCtrl(data);
                CustomEditorLevelManager.instance.currRunType.LevelLoadStart();
                break;
            default:
                levelCtrl = new LevelCtrl(data);
                break;
        }
        levelCtrl.OnLine();
    }

    void Update()
    {
        if (levelCtrl != null && !pauseGame)
        {
            levelCtrl.OnUpdate();
        }
        // A copy, since a callback may remove itself.
        IUpdater[] all = updateCallbacks.ToArray();
        for (int i = 0; i < all.Length; i++)
        {
            all[i].OnUpdate();
        }
    }

    public void AddUpdateCallback(IUpdater updater)
    {
        if (!updateCallbacks.Contains(updater))
        {
            updateCallbacks.Add(updater);
        }
    }

    public void RemoveUpdateCallback(IUpdater updater)
    {
        updateCallbacks.Remove(updater);
    }

    public void SetAssistLineVisible(bool visible)
    {
        AssistLine.SetActive(visible);
    }

    /// <summary>
    /// The level's objects go with the scene; the controller lets go of what it registered.
    /// </summary>
    void OnDestroy()
    {
        if (levelCtrl != null && levelCtrl.characterControl != null)
        {
            levelCtrl.OffLine();
        }
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
