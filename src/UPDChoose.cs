/*
 * Drives the chapter and level selection popup. PanelSwitch loads it and replays its alpha fade,
 * and InitChoose shows the stage list. OpenChooseChapter swaps to the level view for one stage,
 * and BackToChooseStage slides the level view back before swapping again. These methods leave only
 * one of the two views active.
 */
using System.Collections;
using System.Collections.Generic;
using Utility;
using UnityEngine;

/// <summary>
/// 章节关卡选择界面
/// </summary>
public class UPDChoose : UIPanelDecorator
{
    /// <summary>
    /// 章节界面
    /// </summary>
    public ChooseStage stage;

    /// <summary>
    /// 具体每个章节中的关卡
    /// </summary>
    public ChooseChapter level;

    public TweenPosition chooseTween;

    public static void PanelSwitch(bool isOpen, System.Action<UPDChoose> callBack = null)
    {
        //启用
        if (isOpen)
        {
            // Only the isOpen case acts: the fade is rewound and played forward before callBack
            // receives the panel.
            UIManager.Instance.OpenPanelFromBundle("PN_Choose", PanelOpenType.PopUp, false, pd =>
            {
                pd.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
                pd.gameObject.GetComponent<TweenAlpha>().PlayForward();
                if (callBack != null)
                {
                    callBack(pd as UPDChoose);
                }
            });
        }
    }

    static void OpenPanel(UIPanelDecorator obj)
    {

    }
    void OnEnable()
    {


        GetComponent<TweenAlpha>().PlayForward();
    }

    public void PlayHide(EventDelegate dele)
    {
        var tween = GetComponent<TweenAlpha>();
        tween.enabled = true;
        tween.PlayReverse();
        // The callback is attached to the tween, so dele runs once the fade-out finishes.
        tween.AddOnFinished(dele);
    }

    /// <summary>
    /// 初始化章节界面
    /// </summary>
    public void InitChoose()
    {
        stage.gameObject.SetActive(true);
        level.gameObject.SetActive(false);
    }
    /// <summary>
    /// 打开章节表示的具体关卡
    /// </summary>
    /// <param name="stageId"></param>
    public void OpenChooseChapter(int stageId)
    {
        stage.gameObject.SetActive(false);

        // The level view is activated and its slide tween started before Init fills it for
        // stageId.
        level.gameObject.SetActive(true);
        chooseTween.PlayForward();

        level.Init(stageId);

    }
    /// <summary>
    /// 关闭具体关卡界面回到章节界面
    /// </summary>
    public void BackToChooseStage()
    {
        StartCoroutine(LevelLineMoveUP());
    }

    IEnumerator LevelLineMoveUP()
    {
        chooseTween.PlayReverse();

        // The swap waits 0.2 seconds after reversing the slide tween, so the level view stays
        // visible while it moves back.
        yield return new WaitForSeconds(0.2f);

        level.gameObject.SetActive(false);
        stage.gameObject.SetActive(true);
    }
}
