/*
 * Opens the "HintBigPanel" bundle panel and passes it the message, callback and button text ids.
 * It reuses HintPanel's ShowHint and close logic unchanged.
 */
using Utility;

public class HintBigPanel : HintPanel
{
    public static void OpenHintBigPanel(int message, System.Action<bool> callBack,int ok = 1005013, int cancel = 1005014)
    {
        SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle("HintBigPanel", PanelOpenType.PopUp, false, (upd) =>
        {
            HintBigPanel hp = (HintBigPanel)upd;
            hp.ShowHint(message, callBack, ok, cancel);
        });
    }
}
