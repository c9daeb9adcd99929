using System;
using UnityEngine;
using Utility;

/// <summary>
/// The level HUD. It holds the level's panels (the play bar, the intro, pause, result, extra-cube
/// offer, "no way" notice, rating prompt and ad failure) and the flags the level reads while it is
/// played. It is opened by the level scene's object and lives as long as the scene.
/// </summary>
public class UPDLevel : UIPanelDecorator
{
    public static UPDLevel instance;

    public PNLevel pnLevel;
    public PNStart pnStart;
    public PNPause pnPause;
    public PNComplete pnComplete;
    public PNTip pnTip;
    public PNPassless pnPassless;
    public PNSuggest pNSuggest;
    public PNAdFail pnAdFail;
    /// <summary> The hint button and its count. </summary>
    public TipCountDisplay leveltip;

    /// <summary> The extra cubes beyond the perfect count were taken; the clear counts as a pass only. </summary>
    public bool isAddCubes;
    /// <summary> No cube may be dragged from the tray (loading, walking, dragging another). </summary>
    public bool canNotDragBlock;

    protected override void PreInit()
    {
        instance = this;
        Singleton<EventManager>.Instance.AddEventListener(EventID.LevelLoadEnd, OnLevelLoadEnd);
    }

    protected override void OnDestruct()
    {
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.LevelLoadEnd, OnLevelLoadEnd);
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Only the play bar shows while the level loads; the other panels open when called for.
    /// </summary>
    protected override void OnOpen()
    {
        pnLevel.gameObject.SetActive(true);
        pnStart.gameObject.SetActive(false);
        pnPause.gameObject.SetActive(false);
        pnComplete.gameObject.SetActive(false);
        pnTip.gameObject.SetActive(false);
        pnPassless.gameObject.SetActive(false);
        pNSuggest.gameObject.SetActive(false);
        pnAdFail.gameObject.SetActive(false);
    }

    /// <summary>
    /// Editor runs go on as their run type says; the tutorial starts by itself; a story level shows
    /// its intro.
    /// </summary>
    void OnLevelLoadEnd(params object[] data)
    {
        LevelCtrl levelCtrl = LevelLifeTime.Instance.levelCtrl;
        if (levelCtrl is EditorLevelCtrl)
        {
            CustomEditorLevelManager.instance.currRunType.LevelLoadEnd();
        }
        else if (!(levelCtrl is GuideLevelCtrl))
        {
            StartDispalyLoadEnd();
        }
        SingletonMonoBehaviour<UIManager>.Instance.loadingLevelPanel.CloseLoading();
    }

    /// <summary> The HUD as at the start of the level, for a replay. </summary>
    public void ResetInfo()
    {
        OnOpen();
        pnLevel.ResetInfo();
    }

    /// <summary> Shows the level intro (on a replay it starts the level at once). </summary>
    public void StartDispalyLoadEnd()
    {
        pnStart.Switch(true);
    }

    /// <summary>
    /// Fills the level title, chapter, perfect count and story of the intro and pause panels.
    /// </summary>
    public void ShowLevelInfo(UILabel levelID, UILabel chapterName, UILabel passCount, UILabel storyText, UISprite chapterIcon, UISprite chapterBlock, GameObject line)
    {
        LevelMgr levelMgr = Singleton<LevelMgr>.Instance;
        LevelCtrl levelCtrl = LevelLifeTime.Instance.levelCtrl;
        passCount.text = levelCtrl.LevelData.GoldNum.ToString();
        chapterBlock.spriteName = ConvertArtName.GetBlockSprName(ConvertArtName.ArtNameType.BlockSpr, -1);
        chapterIcon.spriteName = ConvertArtName.GetBlockSprName(ConvertArtName.ArtNameType.Icon_Sign_Level, -1);
        if (levelCtrl is EditorLevelCtrl)
        {
            levelID.text = levelMgr.curCusLevelInfo.levelName;
            chapterName.text = string.Empty;
            storyText.text = levelMgr.curCusLevelInfo.levelStory;
        }
        else
        {
            levelID.text = levelMgr.curLevel.levelName;
            chapterName.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(levelMgr.curStage.stageName);
            storyText.text = levelMgr.curLevelName;
        }
        line.SetActive(!string.IsNullOrEmpty(storyText.text));
    }

    /// <summary>
    /// The panel the Android back key opens during play: the game pauses under it.
    /// </summary>
    public void DisplayPausePanel()
    {
        if (LevelLifeTime.Instance.levelCtrl.levelComplete)
        {
            return;
        }
        LevelLifeTime.Instance.levelCtrl.PauseGame();
        pnLevel.ShowButtonAnim(false);
        pnPause.Switch(true);
    }

    /// <summary> Back from a panel shown over the level: the game goes on. </summary>
    public void BackToLevel()
    {
        LevelLifeTime.Instance.levelCtrl.ContinueGame();
    }

    public void DisplayCompletePanel()
    {
        pnComplete.Switch(true);
    }

    /// <summary> Offers the extra cubes when the perfect count is used up. </summary>
    public void ShowAdsPanel()
    {
        LevelLifeTime.Instance.levelCtrl.PauseGame();
        pnTip.Switch(true);
    }

    /// <summary> The player stands inside a cube and cannot go on. </summary>
    public void ShowPassless()
    {
        pnPassless.Switch(true);
    }

    /// <summary>
    /// Before play: the counters once more, then the game is handed on. The play bar slides in.
    /// </summary>
    public void ShowBaseInfo(Action callBack)
    {
        pnLevel.ResetInfo();
        pnLevel.ShowButtonAnim(true, callBack);
        if (pnLevel.isNotShowTween && callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// Closes the panel that asked and plays the level again from its start.
    /// </summary>
    public void RePlayLogic(IUIState panel)
    {
        panel.Switch(false);
        pnLevel.ShowButtonAnim(false);
        pnLevel.ResetButtonAnim();
        LevelLifeTime.Instance.pauseGame = false;
        LevelLifeTime.Instance.levelCtrl.ReplayCurLevel(isOk =>
        {
            LevelLifeTime.Instance.levelCtrl.characterControl.animator.speed = 1;
        });
    }

    /// <summary> Leaves the level for the main scene, which then opens the level's chapter. </summary>
    public void BackMainScene()
    {
        LevelLifeTime.Instance.levelCtrl.FromLevel();
        LevelLifeTime.Instance.levelCtrl.BackMainScene();
    }

    /// <summary>
    /// The hint button: spends one hint (online the server counts it, offline the spend is queued
    /// for the next sync) and shows the solution cubes; with no hint left nothing happens. The
    /// first hint of a level type plays that type's hint lesson.
    /// </summary>
    public void OnClickTip()
    {
        LevelTipCtrl tipCtrl = LevelLifeTime.Instance.levelCtrl.tipCtrl;
        if (tipCtrl.display)
        {
            return;
        }
        if (GameSaveManager.Instance.gameData.hintCount <= 0)
        {
            return;
        }
        int levelID = Singleton<LevelMgr>.Instance.curLevel.ID;
        if (PlayerMgr.Instance.isInternet)
        {
            NetworkSendManager.Instance.SendStoryLevelHint(levelID, response =>
            {
                if (response.resultCode == (int)GlobalConfig.protocolResult.Success)
                {
                    ShowTip(((Proto.StoryLevelHintResponse)response).currHint);
                }
            });
        }
        else
        {
            SyncDataManager.Instance.SendBehavior(SyncData.BehaviorType.HintLevel, new System.Collections.Generic.List<object> { levelID });
            ShowTip(GameSaveManager.Instance.gameData.hintCount - 1);
        }
    }

    void ShowTip(int hintCount)
    {
        GameSaveManager.Instance.gameData.hintCount = hintCount;
        GameSaveManager.Instance.SaveGameData();
        Singleton<EventManager>.Instance.DispatchEvent(EventID.SomethingChanged);
        LevelCtrl levelCtrl = LevelLifeTime.Instance.levelCtrl;
        int levelType = (int)levelCtrl.LevelData.LevelType;
        levelCtrl.tipCtrl.SwitchTipDesplay(pnLevel.tipBtn, () => { });
        if (levelType < hintLessons.Length && !Singleton<LevelMgr>.Instance.guideHint.Contains(levelType))
        {
            AssetsManagerFor5.Instance.AddAssetTask(hintLessons[levelType] + ".prefab", (o, userData) =>
            {
                // The lesson of the level, if one still runs, gives way.
                levelCtrl.guidanceCtrl.OffLine();
                levelCtrl.guidanceCtrl.curGuideObj = (GameObject)o;
                levelCtrl.guidanceCtrl.guideBaisc = levelCtrl.guidanceCtrl.curGuideObj.GetComponent<GuideBasic>();
                levelCtrl.guidanceCtrl.guideBaisc.ShowHintGuide();
            });
        }
    }

    /// <summary> The hint lesson of each level type (Normal, Light, Sleep, Balance, Gravity). </summary>
    static readonly string[] hintLessons = { "Guide1_2", "Guilde3_2", "Guide2_2", "Guide4_2", "Guide5_2" };
}
