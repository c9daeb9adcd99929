/*
 * Confirmation dialog. OpenHintPanel loads the panel, and ShowHint activates it, plays the open
 * tween, stores the callback and resolves three language ids into the label texts. OK and Cancel
 * both go to ClosePanel, which plays the close tween. When the tween finishes it hides the panel
 * with DelayDestroy and then reports true or false to the callback. ClosePanelWithOutCallBack runs
 * the same hide without reporting.
 */
using UnityEngine;
using Utility;

public class HintPanel : UIPanelDecorator
{
    public UILabel massgeLabel;
    public UILabel okLabel;
    public UILabel cancelLabel;
    public Transform tweenObj;
    /// <summary>
    /// Set by ShowHint, so a later ShowHint replaces the earlier caller's callback. It may be null.
    /// </summary>
    System.Action<bool> callBack;

    /// <summary>
    /// 打开一个提示界面，用来提示玩家
    /// </summary>
    /// <param name="message">提示信息</param>
    /// <param name="callBack">返回回调，当点击确定返回true,或者false</param>
    /// <param name="ok">确定选项</param>
    /// <param name="cancel">取消选项</param>
    public static void OpenHintPanel(int message, System.Action<bool> callBack, int ok = 1005013,  int cancel = 1005014)
    {
        SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle("HintPanel", PanelOpenType.PopUp, false, (upd) =>
        {
            HintPanel hp = (HintPanel)upd;
            hp.ShowHint(message, callBack, ok, cancel);
        });
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="ok">ok button text id</param>
    /// <param name="cancel">cancel button text id</param>
    public void ShowHint(int message, System.Action<bool> callBack,int ok,int cancel)
    {
        this.gameObject.SetActive(true);
        Singleton<TweenerTools>.Instance.OpenTween(() => { },tweenObj,true);
        this.callBack = callBack;
        massgeLabel.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(message);
        okLabel.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(ok);
        cancelLabel.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(cancel);
    }

    public void OK()
    {
        ClosePanel(true);
    }

    public void Cancel()
    {
        ClosePanel(false);
    }

    public void ClosePanelWithOutCallBack()
    {
        // The stored callback is not invoked here, so the caller never gets a result.
        Singleton<TweenerTools>.Instance.CloseTween(() => 
        {
            SingletonMonoBehaviour<UIManager>.Instance.HidePanel(this, PanelHideType.DelayDestroy);
        }, tweenObj);
    }


    private void ClosePanel(bool isOk)
    {
        Singleton<TweenerTools>.Instance.CloseTween(() =>
        {
            SingletonMonoBehaviour<UIManager>.Instance.HidePanel(this, PanelHideType.DelayDestroy);
            // The callback runs only after the close tween completes and the hide is requested,
            // not at the moment of the click.
            if (callBack != null)
            {
                callBack(isOk);
            }
        },tweenObj);
    }
}
