/*
 * Runs the level editor's first-time tutorial as a popup. ClickStart closes the start screen,
 * looks up the GuideUIPanel and EditorLevelPanel, caches the editor's NewLevelPanel, and then
 * fires the stored callBack. Setp1 needs those references, so it must not run before ClickStart's
 * close-tween callback. Setp1 then moves through three highlighted steps on the new-level panel.
 * When a LevelTypeAlter event arrives, LevelTypeAlter opens a three-page instruction view, paged
 * by ShowY. FinishButton saves editorGuideEnd, hides the panel and releases the return-key pause.
 */
using System;
using System.Collections;
using Utility;

public class EditorLevelGuidePanel : UIPanelDecorator
{
    public UnityEngine.GameObject[] yObj;
    public UnityEngine.Transform[] dianObj;
    public UnityEngine.GameObject upButton;
    public UnityEngine.GameObject downButton;
    public UnityEngine.GameObject caozuoObj;
    public UnityEngine.GameObject hintObj;
    public Action callBack = null;

    /// <summary>
    /// Runs the callback passed in once the bundle is loaded, and does not check it for null first.
    /// That callback is not stored in the callBack field, so the field is only ever invoked if
    /// something assigns it directly.
    /// </summary>
    public static void OpenEditorLevelGuidePanel(Action callBack)
    {
        UIManager.Instance.OpenPanelFromBundle("EditorLevelGuidePanel", PanelOpenType.PopUp, false, (obj) =>
        {
            callBack.Invoke();
        });
    }
    protected override void OnOpen()
    {
        Singleton<TweenerTools>.Instance.OpenTween(() =>
        {
        }, tweenStartObj, true);
    }
    public UnityEngine.Transform tweenStartObj;
    public UnityEngine.Transform tweenchaozuoObj;
    /// <summary>
    /// The references are assigned inside the close-tween callback, so they stay null until the
    /// tween finishes. Setp1 dereferences guideUIPanel and newLevelPanel straight away.
    /// </summary>
    public void ClickStart()
    {
        Singleton<TweenerTools>.Instance.CloseTween(() =>
        {
            hintObj.SetActive(false);
            UIManager.Instance.CloseUICamareEvent();
            guideUIPanel = UIManager.Instance.GetPanelDecorator<GuideUIPanel>(true);
            editorLevel = UIManager.Instance.GetPanelDecorator<EditorLevelPanel>(true);
            newLevelPanel = editorLevel.editorLevelPanel.newLevelPanel;
            // Clearing the field after invoking makes the callback fire only once, even if
            // ClickStart is called again.
            if (callBack != null)
            {
                callBack.Invoke();
                callBack = null;
            }
        }, tweenStartObj);
    }


    /// <summary>
    /// 第一步
    /// </summary>
    public IEnumerator Setp1()
    {
        // UI camera events stay closed through the two message-only steps. They are reopened in
        // step three, where the user has to press a real widget.
        UIManager.Instance.CloseUICamareEvent();
        yield return 0;
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006059), new UnityEngine.Vector3(-105, -270, 0));
        guideUIPanel.SetZhiShiPos(new UnityEngine.Vector3(-387, 224, 0));
        guideUIPanel.SetNGUIObjDepth(newLevelPanel.nullLevelWidget);
        // GetMouseButtonUp is polled once per frame, so releasing the left button anywhere on
        // screen ends this step.
        while (true)
        {
            if (UnityEngine.Input.GetMouseButtonUp(0))
                break;
            yield return 0;
        }
        // Restores the highlighted widget to its own panel before the next widget is moved onto
        // the guide layer.
        guideUIPanel.CloasMassge();
        guideUIPanel.CloseLasetPanel();


        //第二步
        guideUIPanel.SetZhiShiPos(new UnityEngine.Vector3(67, 247, 0));
        guideUIPanel.SetNGUIObjDepth(newLevelPanel.otheLevelWidget);
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006060), new UnityEngine.Vector3(-105, -270, 0));
        // After the loop above breaks, the code keeps running in the same frame. Without this
        // yield, the loop below would see that same mouse-up and skip step two at once.
        yield return 0;
        while (true)
        {
            if (UnityEngine.Input.GetMouseButtonUp(0))
                break;
            yield return 0;
        }
        yield return 0;
        guideUIPanel.CloseZhiShi();
        guideUIPanel.CloasMassge();
        guideUIPanel.CloseLasetPanel();

        //第三步
        guideUIPanel.SetNGUIObjDepth(newLevelPanel.allWidget);
        // LevelTypeAlter removes this listener the first time it runs, so it reacts to only one
        // level-type change.
        Singleton<EventManager>.Instance.AddEventListener(EventID.LevelTypeAlter, LevelTypeAlter);
        UIManager.Instance.OpenUICamareEvent();
        GuideFinger guideFinger = guideUIPanel.GetFinger();
        guideFinger.MoveToPos(newLevelPanel.nullLevelWidget.transform.position);
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006061), new UnityEngine.Vector3(-105, -270, 0));
        // When the user presses the highlighted widget, the pooled finger goes back to the pool
        // and the widget returns to its panel.
        newLevelPanel.clickWidget = () =>
        {
            guideUIPanel.RecycleFinger(guideFinger);
            guideUIPanel.CloasMassge();
            guideUIPanel.CloseLasetPanel();
        };
    }
    protected GuideUIPanel guideUIPanel;

    /// <summary>
    /// Opens the instruction view and shows the first page, because ShowY(1) takes currIndex from
    /// -1 to 0. isPause stays set until FinishButton clears it.
    /// </summary>
    private void LevelTypeAlter(params object[] data)
    {
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.LevelTypeAlter, LevelTypeAlter);
        caozuoObj.SetActive(true);
        tweenchaozuoObj.gameObject.SetActive(true);
        Singleton<AndroidReturnKeyCtrl>.Instance.isPause = true;
        Singleton<TweenerTools>.Instance.OpenTween(() =>
        {
            ShowY(1);
        }, tweenchaozuoObj, true);
    }
    private EditorLevelPanel editorLevel;
    private NewLevelPanel newLevelPanel;
    /// <summary>
    /// -1 means no page is shown yet. While it is negative, ShowY skips resetting the previous dot
    /// and page.
    /// </summary>
    int currIndex = -1;
    public void OnDestroy()
    {
        // Removes the listener here as well, in case the panel is destroyed before any
        // LevelTypeAlter event arrives.
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.LevelTypeAlter, LevelTypeAlter);
    }
    /// <summary>
    /// Moves between pages 0 to 2 and clamps at both ends. For example, going Down from page 2
    /// gives 3, which is clamped back to 2, and downButton is hidden. The current dot is scaled to
    /// 1.5 and the previous one goes back to 1. yObj and dianObj need at least three entries.
    /// </summary>
    public void ShowY(int addCount)
    {
        if (currIndex >= 0)
        {
            dianObj[currIndex].localScale = UnityEngine.Vector3.one * 1;
            yObj[currIndex].SetActive(false);
        }
        currIndex += addCount;
        if (currIndex < 0)
        {
            currIndex = 0;
        }
        if (currIndex > 2)
        {
            currIndex = 2;
        }
        upButton.SetActive(currIndex > 0);
        downButton.SetActive(currIndex < 2);
        yObj[currIndex].SetActive(true);
        dianObj[currIndex].localScale = UnityEngine.Vector3.one * 1.5f;
    }
    public void UpButton()
    {
        ShowY(-1);
    }
    public void DownButton()
    {
        ShowY(1);
    }
    public void FinishButton()
    {
        Singleton<TweenerTools>.Instance.CloseTween(() =>
        {
            // The completion flag is saved only after the close tween ends, just before the panel
            // is hidden with delayed destroy.
            GameSaveManager.Instance.gameData.editorGuideEnd = true;
            GameSaveManager.Instance.SaveGameData();
            UIManager.Instance.HidePanel(this, PanelHideType.DelayDestroy);
            Singleton<AndroidReturnKeyCtrl>.Instance.isPause = false;
        }, tweenchaozuoObj);
    }
}
