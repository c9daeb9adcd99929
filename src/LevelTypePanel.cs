/*
 * Shows the type of the level being edited and a drop-down of the other types; picking one, after
 * confirmation, resets the level and switches its type. The icon is refreshed on Init and whenever
 * LevelTypeAlter is dispatched, and that handler also records the current type so ShowAllObj can
 * hide its entry. ShowAllObj toggles the list open or closed with position and alpha tweens.
 * RenderUpdate closes an open list on a later mouse release.
 */
using Utility;
using UnityEngine;
using System.Collections.Generic;

public class LevelTypePanel : Entity
{

    public GameObject allObj;

    /// <summary>
    /// 关卡面板
    /// </summary>
    public EditorLevelPanel editorLevelPanel;

    /// <summary>
    /// 当前选中类型的icon
    /// </summary>
    public UISprite currLevelIcon;

    /// <summary>
    /// 当前类关卡grid
    /// </summary>
    public UIGrid typeGrid;

    /// <summary>
    /// 动画
    /// </summary>
    public TweenPosition[] tweenPos;

    public TweenAlpha tweenAlpha;

    [SerializeField]
    public List<LevelTypeWidget> typeWidgets = new List<LevelTypeWidget>();

    /// <summary>
    /// True while the type list is open; only ShowAllObj flips it.
    /// </summary>
    private bool isActive;

    /// <summary>
    /// False just after opening, so RenderUpdate ignores mouse releases until it has run once since
    /// the list opened.
    /// </summary>
    private bool isNextShow;

    private EventDelegate fadeOutHandler;

    private int currLevelId;

    protected override void PreInit()
    {
        EventManager.Instance.AddEventListener(EventID.LevelTypeAlter, LevelTypeAlter);
    }

    protected override void Init()
    {
        LevelTypeAlter();
    }
    protected override void OnDestruct()
    {
        EventManager.Instance.RemoveEventListener(EventID.LevelTypeAlter, LevelTypeAlter);
    }

    /// <summary>
    /// 关卡类型改变之后，显示对应的icon
    /// </summary>
    /// <param name="data"></param>
    void LevelTypeAlter(params object[] data)
    {
        // Types other than the five handled below keep the previous sprite.
        currLevelId = (int)CustomEditorLevelManager.instance.LevelType;
        switch (CustomEditorLevelManager.instance.LevelType)
        {
            case GlobalConfig.LevelType.Normal:
                currLevelIcon.spriteName = "Icon_A";
                break;
            case GlobalConfig.LevelType.Sleep:
                currLevelIcon.spriteName = "Icon_C";
                break;
            case GlobalConfig.LevelType.Light:
                currLevelIcon.spriteName = "Icon_B";
                break;
            case GlobalConfig.LevelType.Balance:
                currLevelIcon.spriteName = "Icon_D";
                break;
            case GlobalConfig.LevelType.Gravity:
                currLevelIcon.spriteName = "Icon_E";
                break;
        }

        currLevelIcon.MakePixelPerfect();
    }

    /// <summary>
    /// 选中关卡类型
    /// </summary>
    /// <param name="widget"></param>
    public void SelectLevelWidget(LevelTypeWidget widget)
    {
        // Changing type discards the level content: after confirmation the base data list is
        // cleared and the background skin set to 0 before the new type is applied.
        HintPanel.OpenHintPanel(1007029, (bool isOk) =>
        {
            if (isOk)
            {
                EventManager.Instance.DispatchEvent(EventID.ResetLevel);

                CustomEditorLevelManager.instance.cusLevelInfo.levelData.baseDataList.Clear();
                CustomEditorLevelManager.instance.cusLevelInfo.levelData.bgSkinID = 0;

                CustomEditorLevelManager.instance.AlaterLevelType((GlobalConfig.LevelType)widget.id, () =>
                {
                });
            }
        }, 1005013, 1005014);
        
    }

    protected override void RenderUpdate()
    {
        if (isActive)
        {
            if (isNextShow)
            {
                // Any left-button release closes the list, including one on a type entry.
                if (Input.GetMouseButtonUp(0))
                {
                    ShowAllObj();
                }
            }
            isNextShow = true;
        }
    }

    /// <summary>
    /// 展开或收起关卡类型列表
    /// </summary>
    public void ShowAllObj()
    {
        isActive = !isActive;

        if (isActive)
        {
            isNextShow = false;
            for (int i = 0; i < typeWidgets.Count; i++)
            {
                if (typeWidgets[i].id == currLevelId)
                    typeWidgets[i].gameObject.SetActive(false);
                else
                    typeWidgets[i].gameObject.SetActive(true);
            }

            // Drops the handler added by the last close so it does not stay on the tween through
            // this fade-in.
            tweenAlpha.RemoveOnFinished(fadeOutHandler);

            typeGrid.repositionNow = true;
            typeGrid.Reposition();
            for (int i = 0; i < tweenPos.Length; i++)
            {
                // Each tween's target is taken from the slot the grid just laid out, and the item
                // is moved to from, so it slides into its slot.
                tweenPos[i].to = tweenPos[i].transform.localPosition;
                tweenPos[i].transform.localPosition = tweenPos[i].from;
                tweenPos[i].PlayForward();
                
            }

            tweenAlpha.PlayForward();
        }
        else
        {
            for (int i = 0; i < tweenPos.Length; i++)
            {
                // Reversed tweens carry the items back to their from positions.
                tweenPos[i].PlayReverse();
            }
            tweenAlpha.PlayReverse();
            // The handler only removes itself when the fade-out finishes.
            fadeOutHandler = tweenAlpha.AddOnFinished(() => {
                tweenAlpha.RemoveOnFinished(fadeOutHandler);
            });
        }
    }

    public void CloseAllObj()
    {
        
    }
}
