/*
 * Runs the level currently being edited as a quick test. StartRun ignores the passed save and
 * builds level data from the editor's current state. EndRun returns to the editing panel in brush
 * mode. When loading ends, the Android return key is bound to end whichever run type is current.
 */
using UnityEngine;
using Utility;

public class CusTestRunState : CusRunTypeStateBasic
{
    static AndroidReturnKeyCtrl.ReturnKeyEvent os;
    public override void StartRun(CusLevelSaveInfo levelSaveInfo)
    {
        // The argument is replaced, so callers may pass anything. The manager's cusLevelInfo is
        // not assigned here, so PrepareLevelData reads whatever level is already stored there.
        levelSaveInfo = cusLevelManager.GetEditorLevelData();
        levelSaveInfo.levelData.GoldNum = 9999;
        cusLevelManager.editorLevelUI.betaRunPanel.ShowBetaRunPanel();
        cusLevelManager.editorLevelUI.editorLevelPanel.gameObject.SetActive(false);
        CustomEditorLevelManager.instance.editorLevelUI.gameObject.SetActive(false);
        base.StartRun(levelSaveInfo);

    }

    public override void EndRun()
    {
        base.EndRun();
        cusLevelManager.uipabel.BrushMode();
        cusLevelManager.editorLevelUI.betaRunPanel.gameObject.SetActive(false);
        cusLevelManager.editorLevelUI.editorLevelPanel.gameObject.SetActive(true);
    }

    public override void LevelLoadEnd()
    {
        UPDLevel.instance.pnLevel.ShowTwRitBut();
        base.LevelLoadEnd();
        // UniquePush is given a lambda that reads currRunType when the key is pressed, not when it
        // is registered.
        Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(() => { CustomEditorLevelManager.instance.currRunType.EndRun(); });
    }
    public override void LevelCtrlEnter()
    {
        base.LevelCtrlEnter();
    }

}
