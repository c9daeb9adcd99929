/*
 * Runs the end-of-run screen for a custom editor level. It picks one of three exit button sets
 * from the manager's current run type. It also drives two tweened popups: the hint and the
 * pass-exit dialog. While the hint is up, the Android back key is paused and a handler is
 * registered. After that the back key alternates between opening the pass-exit dialog (PassEixt)
 * and closing it (ClosePassInfo), because each one registers the other. The public button methods
 * pop the current handler first and then take the same path as the back key.
 */
using System;
using Utility;
using UnityEngine;

public class BetaRunPanel : MonoBehaviour
{
    public GamePass gamePass;

    public GameObject showHint;
    public Transform passLevelEixt;
    public GameObject passLevelEixtObj;

    public GameObject defaultExit;
    public GameObject testExit;
    public GameObject passExit;

    public void ShowBetaRunPanel()
    {
        gameObject.SetActive(true);

        // Exactly one exit set ends up active. Test shows testExit, Pass and EditorPass share
        // passExit, and every other run type falls back to defaultExit.
        if (CustomEditorLevelManager.instance.runLevelType == CustomEditorLevelManager.RunLevelType.Test)
        {
            testExit.SetActive(true);
            defaultExit.SetActive(false);
            passExit.SetActive(false);
        }
        else if (CustomEditorLevelManager.instance.runLevelType == CustomEditorLevelManager.RunLevelType.Pass
            || CustomEditorLevelManager.instance.runLevelType == CustomEditorLevelManager.RunLevelType.EditorPass)
        {
            testExit.SetActive(false);
            defaultExit.SetActive(false);
            passExit.SetActive(true);
        }
        else
        {
            testExit.SetActive(false);
            defaultExit.SetActive(true);
            passExit.SetActive(false);
        }
    }

    public void ShowGamePass(CusLevelSaveInfo data, int count)
    {
        gamePass.ShowGamePass(data, count);
    }

    public void CloseHint()
    {
        // The hint is hidden only after the close tween finishes. Then the level UI is shown again
        // and back-key handling is unpaused.
        TweenerTools.Instance.CloseTween(delegate ()
        {
            showHint.SetActive(false);
            UIManager.Instance.GetPanelDecorator<UPDLevel>(true).gameObject.SetActive(true);
            AndroidReturnKeyCtrl.Instance.isPause = false;

        }, showHint.transform);
    }

    public void ShowHint()
    {
        CustomEditorLevelManager.instance.editorLevelUI.gameObject.SetActive(true);
        gameObject.SetActive(true);
        showHint.SetActive(true);

        // The back key is paused while the hint is shown, and PassEixt is registered as its
        // action.
        AndroidReturnKeyCtrl.Instance.isPause = true;
        AndroidReturnKeyCtrl.Instance.UniquePush(() => { PassEixt(); });


        TweenerTools.Instance.OpenTween(null, showHint.transform, true);
    }

    void PassEixt()
    {
        UIManager.Instance.GetPanelDecorator<UPDLevel>(true).gameObject.SetActive(false);
        passLevelEixtObj.SetActive(true);
        TweenerTools.Instance.OpenTween(null,passLevelEixt,true);

        // While the dialog is open, the back key runs ClosePassInfo, which registers PassEixt
        // again.
        AndroidReturnKeyCtrl.Instance.UniquePush(() => { ClosePassInfo(); });

    }

    public void ShowPassEixt()
    {
        // The pending handler is popped first so that PassEixt's own registration takes its place.
        AndroidReturnKeyCtrl.Instance.OnlyPop();
        PassEixt();
    }

    void ClosePassInfo()
    {
        ClosePassTweenPlay(null);
        AndroidReturnKeyCtrl.Instance.UniquePush(() => { PassEixt(); });
    }

    public void ClosePassPassEixt()
    {
        AndroidReturnKeyCtrl.Instance.OnlyPop();
        ClosePassInfo();
    }

    /// <summary>
    /// The callback may be null. When given, it runs only after the close tween finishes and
    /// UPDLevel is visible again.
    /// </summary>
    void ClosePassTweenPlay(System.Action callBack)
    {
        TweenerTools.Instance.CloseTween(delegate ()
        {
            passLevelEixtObj.SetActive(false);
            UIManager.Instance.GetPanelDecorator<UPDLevel>(true).gameObject.SetActive(true);

            if (callBack != null)
            {
                callBack();
            }
        }, passLevelEixt);
    }

    public void CloasPassEixt()
    {
        ClosePassTweenPlay(delegate ()
        {
            // The run is ended only after the dialog's close tween has finished.
            CustomEditorLevelManager.instance.currRunType.EndRun();
        });
    }
    
    public void PassReplay()
    {
        ClosePassTweenPlay(delegate () {
            // The replay result passed to this callback is ignored.
            LevelLifeTime.Instance.levelCtrl.ReplayCurLevel(delegate (bool isOK)
            {
            });
        });
    }
}
