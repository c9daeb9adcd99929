/*
 * Shows a dialog and registers CloseUI with AndroidReturnKeyCtrl. Each button pops that
 * registration and hides the dialog before starting its GameProgressControl call, so the back key
 * no longer targets a hidden dialog. One button forces the Facebook bind; the other loads the
 * other player's progress.
 */
using UnityEngine;
using Utility;

/// <summary>
/// 该Facebook账号已绑定了另一个玩家时弹出：选择把它绑定到当前玩家，或载入那个玩家的进度。
/// </summary>
public class BindNewOrLoadOld : MonoBehaviour
{
    public void OpenUI()
    {
        gameObject.SetActive(true);
        Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(CloseUI);
    }

    public void CloseUI()
    {
        gameObject.SetActive(false);
    }

    //绑定到当前玩家，覆盖另一个玩家的绑定
    public void OnClickBindNew()
    {
        Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop();
        CloseUI();
        // Only a Succeed result shows a hint. Any other result closes the dialog with no feedback
        // here.
        Singleton<GameProgressControl>.Instance.ForceBindFacebook(result => {
            if (result == GameProgressControl.HandleResult.Succeed)
            {
                BubblingHintPanel.ShowBubbilingHint(1007141);
            }
        }, true);
    }

    //载入绑定该Facebook账号的玩家进度
    public void OnClickLoadOld()
    {
        Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop();
        CloseUI();
        Singleton<GameProgressControl>.Instance.TransferProgressWithFB(result => { });
    }
}
