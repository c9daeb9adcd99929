/*
 * Tip-button tutorial shown until the player presses that button once: StartLogic hides the pause
 * panel's exit button and, unless isGuideHint is already set, pauses and starts Step1_1. A
 * background tap moves on to Step1_2, which points the finger at the tip button, and pressing it
 * sets isGuideHint, saves and closes the panel. StopLogic removes the listeners and clears the
 * return-key flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;

/// <summary>
/// 挡板的演示 
/// </summary>
public class Guide0_0_1 : GuideBasic
{
    GuideFinger guideFinger;//手指
    UPDLevel updlevel;
    public Transform dianji1;
    public Transform[] uiPos;
    BlockBase blockBase;
    UIEventListener.VoidDelegate click;

    protected override void StartLogic()
    {
        // Set here and cleared in StopLogic, so it stays set for the whole guide.
        Singleton<AndroidReturnKeyCtrl>.Instance.isPause = true;
        updlevel = SingletonMonoBehaviour<Utility.UIManager>.Instance.GetPanelDecorator<UPDLevel>(true);
        updlevel.pnPause.exitButton.SetActive(false);
        updlevel.pnPause.buttonGrid.repositionNow = true;
        updlevel.pnPause.buttonGrid.Reposition();
        // With the hint already done, only the exit-button change above happens and no step
        // starts.
        if (!Singleton<LevelMgr>.Instance.isGuideHint)
        {
            LevelLifeTime.Instance.pauseGame = true;
            StartCoroutine(Step1_1());
        }
    }
    protected override void StopLogic()
    {
        guideUIPanel.CloasMassge();
        blockBase = null;
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.DragRelease, DragRelease2);
        // Unsubscribing here covers a guide stopped before the tip button was pressed.
        UIEventListener.Get(updlevel.pnLevel.tipBtn).onClick -= click;
        Singleton<AndroidReturnKeyCtrl>.Instance.isPause = false;
    }
    IEnumerator Step1_1()
    {
        guideUIPanel.SetNGUIObjDepth(updlevel.pnLevel.blockCountObj);
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006047, "&Icon_A&"), new Vector3(0, 168, 0));
        // Background taps now run onClickMengBan, which closes this message and starts Step1_2.
        guideUIPanel.isOnClickBg = true;
        guideUIPanel.onClickMengBan = delegate()
        {
            guideUIPanel.CloasMassge();
            StartCoroutine(Step1_2());
        };
        yield return 0;
    }
    IEnumerator Step1_2()
    {
        yield return 0;
        LevelLifeTime.Instance.pauseGame = false;
        guideUIPanel.CloasMassge();
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006037), new Vector3(0, -250, 0));
        guideUIPanel.SetNGUIObjDepth(updlevel.pnLevel.tipBtn);
        guideFinger = guideUIPanel.GetFinger();
        guideFinger.MoveToPos(updlevel.pnLevel.tipBtn.transform.position);
        updlevel.pnLevel.ShowTwRitBut();
        // Background taps are turned off so only the tip button moves the guide on.
        guideUIPanel.isOnClickBg = false;
        // Kept in a field so the lambda, and StopLogic, can unsubscribe it and it fires only once.
        click = (GameObject go) =>
        {
            guideUIPanel.CloasMassge();
            guideUIPanel.RecycleFinger(guideFinger);
            guideUIPanel.CloseLasetPanel();
            // Setting and saving isGuideHint makes StartLogic skip the tutorial on later runs.
            Singleton<LevelMgr>.Instance.isGuideHint = true;
            GameSaveManager.Instance.SaveGameData();
            UIEventListener.Get(updlevel.pnLevel.tipBtn).onClick -= click;
        };
        UIEventListener.Get(updlevel.pnLevel.tipBtn).onClick += click;
    }
    /// <summary>
    /// Nothing starts this coroutine.
    /// </summary>
    IEnumerator Step2()
    {
        Singleton<EventManager>.Instance.AddEventListener(EventID.DragRelease, DragRelease2);
        updlevel.pnLevel.twLftBut.PlayForward();
        yield return 0;
        // Waits until the captured block has isTread set; both outcomes leave the loop, and only
        // the unreachable one shows a message and moves the finger to twLftBut.
        while (true)
        {
            if (blockBase != null && blockBase.isTread)
            {
                Cube desCube = (Cube)LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(new Vector2(12, 13));
                if (!CanReach(LevelLifeTime.Instance.levelCtrl.characterControl.myPla, desCube.onwerPlatform))//判断是否能通过 不能过的话 还原
                {
                    guideUIPanel.CloasMassge();
                    guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006038), new Vector3(-135, 287, 0));
                    guideUIPanel.RecycleFinger(guideFinger);
                    guideFinger = guideUIPanel.GetFinger();
                    guideFinger.MoveToPos(updlevel.pnLevel.twLftBut.transform.position);
                    break;
                }
                else
                    break;
            }
            yield return 0;
        }
        yield return 0;
        // Then waits for any left mouse release before closing that message.
        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                guideUIPanel.CloasMassge();
                break;
            }
            yield return 0;
        }
    }
    /// <summary>
    /// Keeps only the first released block; only StopLogic clears it.
    /// </summary>
    void DragRelease2(params object[] data)
    {
        if (blockBase == null)
        {
            blockBase = (BlockBase)data[0];
        }
    }
}
