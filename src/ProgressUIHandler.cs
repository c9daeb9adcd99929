/*
 * Shows and hides the progress-loading and player-code panels with tweens, keeping the Android
 * back-key stack and a shared mask in step, and starts a Facebook progress transfer. Each Open
 * method registers a close callback on the back-key stack once the open tween finishes. The
 * matching Close method pops that entry and then runs the same close callback that the back key
 * would call directly.
 */
using UnityEngine;

public class ProgressUIHandler : MonoBehaviour
{
    public GameObject loadProgress;
    public GameObject progressCode;
    public GameObject newOrOld;
    public GameObject tmpMask;
    public UILabel playerCodeValue;
    public UILabel playerCodeInput;
    public UIMainSettting uiMainSettting;

    public void OpenLoadUI()
    {
        loadProgress.SetActive(true);
        Utility.Singleton<TweenerTools>.Instance.OpenTween(() =>
        {
            // Pushed in the tween's completion callback, so the back key is bound to the close
            // only after the panel has finished opening.
            Utility.Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(CloseLoadProgressUI);
        }, loadProgress.transform, true);
        tmpMask.SetActive(true);
    }

    public void CloseLoadUI()
    {
        // Pop before closing, because CloseLoadProgressUI itself leaves the back-key stack
        // untouched.
        Utility.Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop();
        CloseLoadProgressUI();
    }

    public void CloseLoadProgressUI()
    {
        tmpMask.SetActive(false);
        Utility.Singleton<TweenerTools>.Instance.CloseTween(() =>
        {
        }, loadProgress.transform);
    }

    public void OpenPlayerCodeUI()
    {
        loadProgress.SetActive(true);
        Utility.Singleton<TweenerTools>.Instance.OpenTween(() =>
        {
            Utility.Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(CloseCodeUI);
        }, progressCode.transform, true);
        tmpMask.SetActive(true);
    }

    public void ClosePlayerCodeUI()
    {
        Utility.Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop();
        CloseCodeUI();
    }

    public void CloseCodeUI()
    {
        tmpMask.SetActive(false);
        Utility.Singleton<TweenerTools>.Instance.CloseTween(() =>
        {
        }, progressCode.transform);
    }

    public void OnClickUseFBTransfer()
    {
        Utility.Singleton<GameProgressControl>.Instance.TransferProgressWithFB(statu =>
            {
                // Only Succeed and Failure are handled; any other result leaves the panels as they
                // are.
                if (statu == GameProgressControl.HandleResult.Succeed)
                {
                    CloseLoadUI();
                    uiMainSettting.CloseFrame();
                }
                else if (statu == GameProgressControl.HandleResult.Failure)
                {
                    //弹出提示
                    BubblingHintPanel.ShowBubbilingHint(3001032, new string[0]);
                }
            });
    }
}
