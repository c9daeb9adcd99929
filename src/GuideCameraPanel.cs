/*
 * Shows a popup that plays an open tween once loaded. Pressing OK plays the close tween and then
 * runs the okCallBack that was registered. loadCallBack runs before the callback is registered.
 */
using System;
using Utility;

public class GuideCameraPanel : UIPanelDecorator
{
    private Action okCallBack;
    public UnityEngine.Transform tweenObj;
    public static void OpenGuideCameraPanel(Action loadCallBack, Action okCallBack)
    {
        UIManager.Instance.OpenPanelFromBundle("GuideCameraPanel", PanelOpenType.PopUp, false, (upd =>
        {
            if (loadCallBack != null)
            {
                loadCallBack.Invoke();
            }
            GuideCameraPanel panel = (GuideCameraPanel)upd;
            panel.SetCallBack(okCallBack);
        }));
    }
    /// <summary>
    /// Starts the open tween as well as storing the callback, so this call is what makes the panel
    /// appear after loading.
    /// </summary>
    public void SetCallBack(Action okCallBack)
    {
        Singleton<TweenerTools>.Instance.OpenTween(null, tweenObj,true);
        this.okCallBack = okCallBack;
    }
    public void OkClick() {
        Singleton<TweenerTools>.Instance.CloseTween(()=> {
            if (okCallBack != null)
            {
                okCallBack.Invoke();
            }
        }, tweenObj);
    }
}
