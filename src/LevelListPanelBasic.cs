/*
 * Base for a scrolling list of level widgets. Widgets are pooled: GetWidgetBasic reuses the first
 * one whose isUse is false, or instantiates one under the grid. ShowMyLevel(list) stores the data
 * list, and Refresh rebuilds the widgets from it. The name filter is kept in cullMassge so a
 * refresh can reapply it. Subclasses may narrow the data through ScreenLevelInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelListPanelBasic : MonoBehaviour {

	public GameObject levelWidget;
	public UIGrid root;
	public EditorMainInterfacePanel mainInterface;
	public CusLevelDetailedBasic detaPanel;
    public UIScrollView uisc;
    public GameObject scroll;
    private int currCount;
    public EditorLevelPanel m_editorLevelPanel;

    [HideInInspector]
    public EditorLevelPanel editorLevelPanel
    {
        get
        {
            // Taken from the UI manager on first use when not set in the inspector.
            if(m_editorLevelPanel == null)
            {
                m_editorLevelPanel = Utility.SingletonMonoBehaviour<Utility.UIManager>.Instance.GetPanelDecorator<EditorLevelPanel>(true);
            }
            return m_editorLevelPanel;
        }
    }

    protected CusLevelWidgetBasic currWidget;
    public string cullMassge;

    /// <summary>
    /// 关卡数据
    /// </summary>
    private List<CusLevelSaveInfo> currSaveInfo = new List<CusLevelSaveInfo>();
    /// <summary>
    /// 该空间关卡widget列表
    /// </summary>
    protected List<CusLevelWidgetBasic> cusMyLevelWidget = new List<CusLevelWidgetBasic>();
    /// <summary>
    ///筛选框列表
    /// </summary>
    protected List<CusLevelWidgetBasic> cullWidget = new List<CusLevelWidgetBasic>();

    public TweenPosition tweenPos;

    /// <summary>
    /// The handle is kept so the finish handler can be removed again.
    /// </summary>
    private EventDelegate tweenPosStart;
    private void ShowTweenPos()
    {
        // Dragging is turned off and the scroll bar hidden while the panel slides in. The finish
        // handler restores both and removes itself, and any earlier handler is removed first, so
        // repeated calls do not stack handlers.
        uisc.DisableSpring();
        uisc.ResetPosition();
        uisc.dragEffect = UIScrollView.DragEffect.None;

        tweenPos.RemoveOnFinished(tweenPosStart);
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
        scroll.SetActive(false);
        tweenPosStart = tweenPos.AddOnFinished(() => {
            tweenPos.RemoveOnFinished(tweenPosStart);
            uisc.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
            scroll.SetActive(true);
        });
    }

  
    public virtual void ShowMyLevel(CusLevelSaveInfo levelInfo)
    {
        // Adds one widget without closing the others.
        GetWidgetBasic().ShowLevelWidget(levelInfo);

        root.repositionNow = true;
        root.Reposition();
    }

    public virtual void ShowMyLevel(List<CusLevelSaveInfo> levelInfos)
    {
        // Resets the naming counter so widgets are named from 001 again. No widgets are built
        // here; RefreshScreenLevelWidget does that.
        currCount = 0;
        currSaveInfo = levelInfos;
        gameObject.SetActive(true);
        root.repositionNow = true;
        root.Reposition();
        editorLevelPanel.editorMainInter.panelArrows.AddUIScrollView(uisc);
    }

    protected void Refresh(List<CusLevelSaveInfo> levelInfos)
    {
        // Subclass screening runs first; the base version returns the list unchanged.
        levelInfos = ScreenLevelInfo(levelInfos);

        cullWidget.Clear();

        // Every pooled widget is closed before rebuilding, so no widget from a previous list stays
        // on screen.
        for (int i = 0; i < cusMyLevelWidget.Count;i++)
        {
            cusMyLevelWidget[i].CloseWidget();
        }

        for (int i = 0; i < levelInfos.Count;i++)
        {
            CusLevelWidgetBasic widget = GetWidgetBasic();
            widget.ShowLevelWidget(levelInfos[i]);
        }

        // Reapplies a stored name filter to the rebuilt widgets.
        if (cullMassge != null && cullMassge !=string.Empty)
        {
            CullLevelWidget(cullMassge);
        }
    }

    /// <summary>
    /// 获取可用的widget
    /// </summary>
    /// <returns></returns>
    private CusLevelWidgetBasic GetWidgetBasic()
    {
        // The pool is searched in order, so earlier widgets are reused first.
        CusLevelWidgetBasic widget = null;

        for (int i = 0; i < cusMyLevelWidget.Count;i++)
        {
            if (!cusMyLevelWidget[i].isUse)
            {
                widget = cusMyLevelWidget[i];
                break;
            }
        }
        if (widget == null)
        {
            widget = Utility.UtilTools.Instantiate(levelWidget, root.transform, true).GetComponent<CusLevelWidgetBasic>();
            cusMyLevelWidget.Add(widget);
        }

        // The counter is zero-padded, so the third widget handed out is named "003" and name order
        // follows display order.
        currCount++;
        widget.gameObject.name = currCount.ToString("000");

        return widget;
    }


    /// <summary>
    /// Appends without closing existing widgets. The caller has already added the page to the list
    /// that currSaveInfo holds, which keeps later refreshes consistent with what is shown.
    /// </summary>
    public void AddMoreLevelInfo( List<CusLevelSaveInfo> levelInfos)
    {
        for (int i = 0; i < levelInfos.Count; i++)
        {
            CusLevelWidgetBasic widget = GetWidgetBasic();
            widget.ShowLevelWidget(levelInfos[i]);
        }

        root.repositionNow = true;
        root.Reposition();
    }

    /// <summary>
    /// Reshows the widgets hidden by the last filter and forgets it. Only repositionNow is set, so
    /// the layout updates on the grid's next update.
    /// </summary>
    public void CloseCullLevel()
    {
        for (int i = 0; i < cullWidget.Count;i++)
        {
            cullWidget[i].gameObject.SetActive(true);
        }
        cullMassge = null;
        root.repositionNow = true;
    }
    /// <summary>
    /// Hides in-use widgets whose level name does not equal mateName exactly (case-sensitive) and
    /// collects them in cullWidget. With a null or empty name, nothing is hidden, but widgets
    /// hidden by an earlier filter are not shown again.
    /// </summary>
    public virtual void CullLevelWidget(string mateName)
    {
        cullMassge = mateName;
        cullWidget.Clear();
        if (mateName != null && mateName != string.Empty)
        {
            for (int i = 0; i < cusMyLevelWidget.Count; i++)
            {
                if (cusMyLevelWidget[i].isUse)
                {
                    if (!cusMyLevelWidget[i].data.levelName.Equals(mateName))
                    {
                        cullWidget.Add(cusMyLevelWidget[i]);
                        cusMyLevelWidget[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        cusMyLevelWidget[i].gameObject.SetActive(true);
                    }
                }
            }
        }
        root.repositionNow = true;
        root.Reposition();
    }

    /// <summary>
    /// 当点击更多按钮后更新关卡数据
    /// </summary>
    public void RefreshScreenLevelWidget()
    {
        // Rebuilds from the stored data, applies the filter and scrolls back to the start.
        Refresh(currSaveInfo);
        CullLevelWidget(cullMassge);

        uisc.DisableSpring();
        uisc.ResetPosition();
    }

    /// <summary>
    ///  //通过筛选类型刷新ｗｉｄｇｅｔ
    /// </summary>
    /// <param name="saveInfo"></param>
    /// <returns></returns>
    protected virtual List<CusLevelSaveInfo> ScreenLevelInfo(List<CusLevelSaveInfo> saveInfo)
    {
        return saveInfo;
    }

    /// <summary>
    /// Closes the widget that matches currWidget; if none matches, only a reposition is requested.
    /// </summary>
    public void DeleteWidget()
    {
        for (int i = 0; i < cusMyLevelWidget.Count; i++)
        {
            if (cusMyLevelWidget[i] == currWidget)
            {
                cusMyLevelWidget[i].CloseWidget();
                break;
            }
        }
        root.repositionNow = true;
    }

    public void CloasePanel()
    {
        gameObject.SetActive(false);
        scroll.SetActive(false);
    }



}
