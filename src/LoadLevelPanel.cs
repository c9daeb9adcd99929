/*
 * Browses levels from several sources (story levels, the player's own creations, recently played
 * and favourites) and loads a chosen one into the editor. Each source fills the same grid through
 * LoadWidget. LoadWidget reuses LoadLevelWidget cards from levelWidgets, applies the level type
 * filter and remembers the list so ShowLevelType can redraw it. Recent and favourite lists are
 * fetched through EditorLevelPanel and can be extended page by page with MoreButton. A text search
 * hides cards that do not match until CloseCull. Picking a card asks for confirmation, may pull
 * the level JSON from the server, and hands a copy to CustomEditorLevelManager once the panel
 * starts closing.
 */
using System;
using System.Collections.Generic;
using Proto;
using Utility;
using UnityEngine;

public class LoadLevelPanel : MonoBehaviour
{
    #region 数据定义

    public GameObject levelObj;

    public UIGrid root;

    public ToggleGurop toggleGurop;

    /// <summary>
    /// 关卡类型收集level
    /// </summary>
    public ToggleGurop levelTypeToggleGurop;

    public UIScrollView ucv;

    /// <summary>
    /// 当前选中的level
    /// </summary>
    private LoadLevelWidget currWidget;

    /// <summary>
    /// True while story levels are listed; it selects story sorting, story card pictures and the
    /// story load path.
    /// </summary>
    private bool isStoryLocal;

    public Transform tweenObject;
    public TweenPosition tweenWidgetPos;

    #endregion

    #region 输入框

    /// <summary>
    /// 输入框
    /// </summary>
    public UIInput cullInput;

    /// <summary>
    /// 搜索取消按钮
    /// </summary>
    public GameObject cullButtonObj;

    /// <summary>
    /// 加载更多
    /// </summary>
    public GameObject moreButtonObj;

    public UILabel moreButtonLabel;

    #endregion
    public GameObject bj;
    private EventDelegate ed;
    private EventDelegate panelPos;

    /// <summary>
    /// LevelType.Null means no type filter; ShowLevelType sets it, and LoadWidget and
    /// AddMoreLevelInfo skip levels of other types.
    /// </summary>
    private GlobalConfig.LevelType levelType;

    /// <summary>
    /// The list shown last, kept so a filter change can redraw it.
    /// </summary>
    private CusLocalSaveInfo currLocalInfo;

    /// <summary>
    /// Run by FinishedPanel once the close tween ends.
    /// </summary>
    private Action callBack;

    /// <summary>
    /// 在Awake里面初始化是不行的，因为execute order
    /// </summary>
    private EditorLevelPanel m_editorLevelPanel;

    /// <summary>
    /// 当前关卡操作页面数据
    /// </summary>
    public MoreLevelInfo collectLevel;
    public MoreLevelInfo historyLevel;
    private MoreLevelInfo currLevelInfo;

    public List<LoadLevelWidget> levelWidgets = new List<LoadLevelWidget>();

    /// <summary>
    /// Cards hidden by the current search; CloseCull shows them again and a new list forgets them.
    /// </summary>
    private List<LoadLevelWidget> cullWidget = new List<LoadLevelWidget>();

    private EditorLevelPanel editorLevelPanel
    {
        get
        {
            if (m_editorLevelPanel == null)
            {
                m_editorLevelPanel = UIManager.Instance.GetPanelDecorator<EditorLevelPanel>(true);
            }

            return m_editorLevelPanel;
        }
    }

    /// <summary>
    /// 显示加载面板
    /// </summary>
    public void ShowLevelLoad(Action callBack = null)
    {
        // Each opening starts from story levels with no type filter, and the type toggle group is
        // reset to match.
        this.callBack = callBack;
        levelType = GlobalConfig.LevelType.Null;
        levelTypeToggleGurop.SelectTc(1);
        this.gameObject.SetActive(true);
        LoadStory();
        moreButtonObj.SetActive(false);
        // Registers the close so the Android back key closes the panel; CloasePanel pops it.
        AndroidReturnKeyCtrl.Instance.UniquePush(ReturnCloasseUI);

        TweenerTools.Instance.OpenTween(() => { }, tweenObject,true);
    }

    /// <summary>
    /// 打开剧情关卡列表
    /// </summary>
    public void LoadStory()
    {
        // The waiting indicator stays up until the story list has been loaded and drawn.
        UIManager.Instance.netWorkAwaitObj.ShowAwait();
        CusLevelMgr.Instance.LoadStory(() =>
        {
            moreButtonObj.SetActive(false);
            toggleGurop.SelectTc(1);
            isStoryLocal = true;
            var saveInfo = CusLevelMgr.Instance.allStoryLevelSaveInfo;
            // Story cards are ordered by numeric GUID; the other lists clear this sort.
            root.onCustomSort = StorySorting;
            LoadWidget(saveInfo);
            UIManager.Instance.netWorkAwaitObj.CloasAwait();
        });
    }

    /// <summary>
    /// 进行模糊查询
    /// </summary>
    public void CullWidget()
    {
        // An empty query leaves the current search as it is.
        if (cullInput.value == string.Empty)
            return;
        CullLevelWidget(cullInput.value);
        cullButtonObj.SetActive(true);
    }

    /// <summary>
    /// 关闭查询--恢复所有原有的数据
    /// </summary>
    public void CloseCull()
    {
        for (int i = 0; i < cullWidget.Count; i++)
        {
            cullWidget[i].gameObject.SetActive(true);
        }
        cullWidget.Clear();
        cullButtonObj.SetActive(false);
        root.repositionNow = true;
        root.Reposition();
        ucv.ResetPosition();
    }
    /// <summary>
    /// 设置
    /// </summary>
    public void SetMoreLabel(bool isMore)
    {
        if (isMore)
        {
            moreButtonLabel.text = RTDataManager.Instance.GetLanguageTxtById(1007058);
        }
        else
        {
            moreButtonLabel.text = RTDataManager.Instance.GetLanguageTxtById(1007102);
        }
    }

    /// <summary>
    /// 模糊查询
    /// </summary>
    /// <param name="mateName"></param>
    private void CullLevelWidget(string mateName)
    {
        // Each search starts from the full list: cards hidden by an earlier query but matching
        // this one are shown again, and cards not in use are left alone.
        cullWidget.Clear();
        for (int i = 0; i < levelWidgets.Count; i++)
        {
            if (levelWidgets[i].isUse)
            {
                // A level is found when its level name or its player name holds the query, in any
                // case.
                if (levelWidgets[i].data.levelName.IndexOf(mateName, StringComparison.OrdinalIgnoreCase) < 0 && levelWidgets[i].data.playerName.IndexOf(mateName, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    //关卡名不匹对query，且用户名不匹对Query
                    cullWidget.Add(levelWidgets[i]);
                    levelWidgets[i].gameObject.SetActive(false);
                }
                else
                {
                    levelWidgets[i].gameObject.SetActive(true);
                }
            }
        }
        // Only flags the grid; NGUI lays it out on its next update instead of at once.
        root.repositionNow = true;
    }

    /// <summary>
    /// 剧情关卡的排序规则
    /// </summary>
    /// <param name="at"></param>
    /// <param name="bt"></param>
    /// <returns></returns>
    private static int StorySorting(Transform at, Transform bt)
    {
        // GUIDs are compared as numbers, so GUID 9 sorts before 10, where a text compare would put
        // 10 first. Cards without a widget or data count as equal.
        var widgetA = at.GetComponent<LoadLevelWidget>();
        var widgetB = bt.GetComponent<LoadLevelWidget>();
        if (widgetA == null || widgetB == null) { return 0; }
        if (widgetA.data == null || widgetB.data == null) { return 0; }
        int id_A = int.Parse(widgetA.data.levelGUID);
        int id_B = int.Parse(widgetB.data.levelGUID);
        if (id_A > id_B)
        {
            return 1;
        }
        else if (id_A < id_B)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 玩过
    /// </summary>
    public void LoadPlay()
    {
        // Only the recent and favourite lists are paged, so only they show the more button.
        moreButtonObj.SetActive(true);
        ClickHistory();
    }

    /// <summary>
    /// 收藏
    /// </summary>
    public void LoadEnshrine()
    {
        moreButtonObj.SetActive(true);
        ClickEnshrine();
    }


    /// <summary>
    /// 我的创作
    /// </summary>
    public void LoadLocal()
    {
        root.onCustomSort = null;
        isStoryLocal = false;
        LoadWidget(CusLevelMgr.Instance.allMySpaceLevelSaveInfo);
    }

    //加载widget
    private void LoadWidget(CusLocalSaveInfo cusLevel)
    {
        // Remembered even when null, so a later filter change redraws an empty list.
        currLocalInfo = cusLevel;
        cullWidget.Clear();
        cullButtonObj.SetActive(false);
        // Every card from the previous list is closed before the new entries are shown;
        // GetWidgetBasic then hands out cards whose isUse is false.
        for (int i = 0; i < levelWidgets.Count; i++)
        {
            levelWidgets[i].CloseWidget();
        }

        // A null list leaves the grid empty.
        if (cusLevel == null)
        {
            return;
        }

        Debug.Log(cusLevel.levelInfos.Count);


        for (int i = 0; i < cusLevel.levelInfos.Count; i++)
        {
            // Example: with the filter set to Light, only levels whose LevelType is Light get a
            // card; with Null every level does.
            if (this.levelType != GlobalConfig.LevelType.Null && cusLevel.levelInfos[i].levelData.LevelType != this.levelType)
                continue;
            var widgetBasic = this.GetWidgetBasic();
            widgetBasic.ShowLevelWidget(cusLevel.levelInfos[i], this, isStoryLocal);
        }

        root.repositionNow = true;
        root.Reposition();
        ucv.ResetPosition();
        ucv.DisableSpring();

        AudioManager.Instance.PlayAudion("Page", true);
    }

    /// <summary>
    /// 点击关卡最近操作
    /// </summary>
    private void ClickHistory()
    {
        editorLevelPanel.ClickHistory((EditorLevelPanel.MoreLevelInfo mroeLevelInfo) =>
        {
            HistoryLevel(mroeLevelInfo);
            // 2 asks the editor panel for recent levels and 1 for favourites, as passed from
            // ClickEnshrine. The "more" label follows whether more pages remain.
            SetMoreLabel(editorLevelPanel.currLevelInfo.IsOwnMore());
        },2);
    }

    /// <summary>
    /// 最近玩过
    /// </summary>
    /// <param name="mroeLevelInfo"></param>
    private void HistoryLevel(EditorLevelPanel.MoreLevelInfo mroeLevelInfo)
    {
        isStoryLocal = false;
        var saveInfo = CusLevelMgr.Instance.allHistoryLevelSaveInfo;
        root.onCustomSort = null;
        LoadWidget(saveInfo);
    }

    /// <summary>
    /// 点击关卡收藏
    /// </summary>
    private void ClickEnshrine()
    {
        editorLevelPanel.ClickHistory((EditorLevelPanel.MoreLevelInfo mroeLevelInfo) =>
        {
            EnshrineLevel(mroeLevelInfo);
            SetMoreLabel(editorLevelPanel.currLevelInfo.IsOwnMore());
        },1);
    }

    /// <summary>
    /// 关卡收藏
    /// </summary>
    /// <param name="mroeLevelInfo"></param>
    private void EnshrineLevel(EditorLevelPanel.MoreLevelInfo mroeLevelInfo)
    {
        isStoryLocal = false;
        root.onCustomSort = null;
        LoadWidget(CusLevelMgr.Instance.allEnshrineLevelSaveInfo);
    }

    /// <summary>
    /// 加载更多
    /// </summary>
    public void MoreButton()
    {
        // Appends the next page to the cards already shown instead of rebuilding the list, then
        // updates the more label.
        editorLevelPanel.MoreButton((List<CusLevelSaveInfo> moreInfo) =>
        {
            AddMoreLevelInfo(moreInfo);
            SetMoreLabel(editorLevelPanel.currLevelInfo.IsOwnMore());
        });
    }


    /// <summary>
    /// 加载更多关卡
    /// </summary>
    /// <param name="levelInfos"></param>
    public void AddMoreLevelInfo(List<CusLevelSaveInfo> levelInfos)
    {
        // Extra pages keep the type filter and the story flag of the list they extend.
        for (int i = 0; i < levelInfos.Count; i++)
        {
            if (this.levelType != GlobalConfig.LevelType.Null && levelInfos[i].levelData.LevelType != this.levelType)
                continue;
            LoadLevelWidget widget = GetWidgetBasic();
            widget.ShowLevelWidget(levelInfos[i], this, isStoryLocal);
        }
        root.repositionNow = true;
        root.Reposition();
    }

    /// <summary>
    /// 获取一个widget
    /// </summary>
    /// <returns></returns>
    private LoadLevelWidget GetWidgetBasic()
    {
        // Returns the first free card. A new one is instantiated under the grid and kept only when
        // all are in use, so levelWidgets grows to the size of the largest list shown.
        for (int i = 0; i < levelWidgets.Count; i++)
        {
            if (!levelWidgets[i].isUse)
            {
                return levelWidgets[i];
            }
        }
        LoadLevelWidget widget = UtilTools.Instantiate(levelObj, root.transform, true).GetComponent<LoadLevelWidget>();
        levelWidgets.Add(widget);
        return widget;
    }

    public void ShowLevelType(GlobalConfig.LevelType levelType)
    {
        // Redraws the last loaded list under the new filter without fetching it again.
        this.levelType = levelType;
        LoadWidget(currLocalInfo);
    }

    /// <summary>
    /// 选中关卡loadwidget
    /// </summary>
    /// <param name="widget"></param>
    public void SelectWidget(LoadLevelWidget widget)
    {
        // The chosen card is kept for OkLoad, which runs only if the player confirms.
        currWidget = widget;
        HintPanel.OpenHintPanel(1007031, (bool isOk) =>
        {
            if (isOk)
            {
                this.OkLoad();
            }
        },1005013,1005014);
    }

    /// <summary>
    /// 加载关卡
    /// </summary>
    public void OkLoad()
    {
        CusLevelSaveInfo levelSaveInfo = currWidget.data;

        // Story levels, and any level picked while offline, use the data already on the card.
        // Online, the full level JSON is first pulled by GUID.
        if (!isStoryLocal)
        {
            if (PlayerMgr.Instance.isInternet)
            {
                //拉取数据
                NetworkSendManager.Instance.SendEPullLevelJson(levelSaveInfo.levelGUID,
                    (ProtoResponseBasic respon) =>
                    {
                        // On any other result code nothing happens and the panel stays open.
                        if (respon.resultCode == (int)ResultCode.Succeed)
                        {
                            levelSaveInfo.levelDataJson = ((EPullLevelJsonResponse)respon).levelJsonData;
                            levelSaveInfo.Deserialization();
                            LoadCusLevelSaveInfo(levelSaveInfo);
                        }
                    });
            }
            else
            {
                LoadCusLevelSaveInfo(levelSaveInfo);
            }
        }
        else
        {
            LoadCusLevelSaveInfo(levelSaveInfo);
        }
    }

    /// <summary>
    /// 加载关卡数据
    /// </summary>
    /// <param name="levelInfo"></param>
    private void LoadCusLevelSaveInfo(CusLevelSaveInfo levelInfo)
    {
        // The panel starts closing before the level is handed to the editor.
        CloasePanel();
        CusLevelSaveInfo save = levelInfo.Copy();
        save.levelData.Row = 16;
        save.levelData.Line = 20;
        if (isStoryLocal)
        {
            // For story levels the GUID is parsed into the story ID and the name is replaced by a
            // language text; other levels get story ID 0.
            CustomEditorLevelManager.instance.uipabel.jqID = int.Parse(levelInfo.levelGUID);
            save.levelName = RTDataManager.Instance.GetLanguageTxtById(1007055);
        }
        else
        {
            CustomEditorLevelManager.instance.uipabel.jqID = 0;
        }
        CustomEditorLevelManager.instance.LoadCusLevelSaveInfo(save);
    }

    public void ReturnCloasseUI()
    {
        // The close tween calls FinishedPanel when it ends.
        TweenerTools.Instance.CloseTween(FinishedPanel,tweenObject);
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public void CloasePanel()
    {
        ReturnCloasseUI();
        // Removes the back-key entry pushed in ShowLevelLoad.
        AndroidReturnKeyCtrl.Instance.OnlyPop();
    }

    /// <summary>
    /// 关闭完成
    /// </summary>
    private void FinishedPanel()
    {
        // The callback runs before the panel is deactivated.
        if (callBack != null)
        {
            callBack.Invoke();
        }

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Paging state for a list: the index reached, the level type and the levels loaded.
    /// </summary>
    public class MoreLevelInfo
    {
        //当前的关卡索引
        public int currIndex;

        //当前关卡的类型
        public int levelType;

        public CusLocalSaveInfo cusLocalInfo;
    }
}
