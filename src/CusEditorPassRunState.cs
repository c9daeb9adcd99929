/*
 * Play-tests a saved level whose editing panel was open. StartRun marks the run as EditorPass,
 * fixes gold at 9999, shows the beta-run panel and hides the editor panels before the shared
 * start. On entering level control the grid is hidden, and when loading finishes the loading
 * screen closes and the beta-run hint shows. On EndRun an issued level goes back to the main
 * interface in Idle. Any other level goes back to the editing panel in brush mode.
 */
using UnityEngine;
using Utility;

public class CusEditorPassRunState : CusRunTypeStateBasic
{
    public override void StartRun(CusLevelSaveInfo levelSaveInfo)
    {
        cusLevelManager.cusLevelInfo = levelSaveInfo;
        // Set before base.StartRun so the mode change it triggers already sees the EditorPass run
        // type.
        cusLevelManager.runLevelType = CustomEditorLevelManager.RunLevelType.EditorPass;
        // Gold is overwritten on the passed save data itself, so the 9999 stays on that object
        // after the run.
        levelSaveInfo.levelData.GoldNum = 9999;
        cusLevelManager.editorLevelUI.betaRunPanel.ShowBetaRunPanel();
        cusLevelManager.editorLevelUI.editorLevelPanel.gameObject.SetActive(false);
        CustomEditorLevelManager.instance.editorLevelUI.gameObject.SetActive(false);
        base.StartRun(levelSaveInfo);
    }

    public override void EndRun()
    {
        base.EndRun();
        // Issue-state levels leave the editing panel entirely; all others return to it for more
        // editing.
        if(CustomEditorLevelManager.instance.cusLevelInfo.levelStateType == CusLevelSaveInfo.LevelStateType.Issue)
        {
            cusLevelManager.editorLevelUI.betaRunPanel.gameObject.SetActive(false);
            // Idle replaces the Brush mode that base.EndRun just set.
            cusLevelManager.AlaterMode(CustomEditorLevelManager.ModeType.Idle);
            cusLevelManager.editorLevelUI.editorMainInter.currShowListPanel.RefreshScreenLevelWidget();
            cusLevelManager.editorLevelUI.ShowEditorMainInter();
        }
        else
        {
            cusLevelManager.uipabel.BrushMode();
            cusLevelManager.editorLevelUI.betaRunPanel.gameObject.SetActive(false);
            cusLevelManager.editorLevelUI.editorLevelPanel.gameObject.SetActive(true);
        }
        // Restores the grid hidden in LevelCtrlEnter, whichever branch ran.
        CustomEditorLevelManager.instance.gridRend.gameObject.SetActive(true);
    }

    public override void LevelCtrlEnter()
    {
        base.LevelCtrlEnter();
        CustomEditorLevelManager.instance.gridRend.gameObject.SetActive(false);
    }

    public override void LevelLoadEnd()
    {
        SingletonMonoBehaviour<Utility.UIManager>.Instance.loadingLevelPanel.CloseLoading();
        UPDLevel.instance.pnLevel.ShowTwRitBut();
        CustomEditorLevelManager.instance.editorLevelUI.betaRunPanel.ShowHint();
        // The level panel is hidden only after its right button is shown; base.LevelLoadEnd then
        // finishes the camera move and starts the level.
        SingletonMonoBehaviour<Utility.UIManager>.Instance.GetPanelDecorator<UPDLevel>().gameObject.SetActive(false);
        base.LevelLoadEnd();
    }
}
