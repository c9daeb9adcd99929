/*
 * Play-tests a saved level chosen from the editor's main list. StartRun sets the run type to Pass,
 * hides the main interface and editing panel, shows the beta-run panel and sets gold to 9999
 * before the shared start. EndRun always returns to the main interface in Idle and refreshes the
 * list so it reflects the level after the run. Grid visibility and the end-of-load UI steps match
 * the editor-pass run.
 */
using UnityEngine;
using Utility;

public class CusPassRunState : CusRunTypeStateBasic
{
    public override void StartRun(CusLevelSaveInfo levelSaveInfo)
    {
        cusLevelManager.cusLevelInfo = levelSaveInfo;
        cusLevelManager.runLevelType = CustomEditorLevelManager.RunLevelType.Pass;
        cusLevelManager.editorLevelUI.editorMainInter.gameObject.SetActive(false);
        cusLevelManager.editorLevelUI.betaRunPanel.ShowBetaRunPanel();
        cusLevelManager.editorLevelUI.editorLevelPanel.gameObject.SetActive(false);
        // Gold is set on the level data before base.StartRun hands it to betaRun.StartRun.
        levelSaveInfo.levelData.GoldNum = 9999;
        base.StartRun(levelSaveInfo);
    }

    public override void EndRun()
    {
        base.EndRun();
        cusLevelManager.uipabel.BrushMode();
        cusLevelManager.editorLevelUI.betaRunPanel.gameObject.SetActive(false);
        cusLevelManager.editorLevelUI.editorMainInter.gameObject.SetActive(true);
        CustomEditorLevelManager.instance.gridRend.gameObject.SetActive(true);
        // Idle replaces the Brush mode that base.EndRun set just above.
        cusLevelManager.AlaterMode(CustomEditorLevelManager.ModeType.Idle);
        // Refreshed last, after the main interface is active again.
        cusLevelManager.editorLevelUI.editorMainInter.currShowListPanel.RefreshScreenLevelWidget();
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
        SingletonMonoBehaviour<Utility.UIManager>.Instance.GetPanelDecorator<UPDLevel>().gameObject.SetActive(false);
        base.LevelLoadEnd();
    }
}
