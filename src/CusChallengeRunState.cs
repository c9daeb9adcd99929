/*
 * Runs a saved custom level as a challenge from the editor's main interface. StartRun hides that
 * interface and stores the level before the shared start. EndRun records the level in history,
 * counts the attempt and returns the editor to Idle. Loading shows the level panel's load-end
 * display and spends one stamina point.
 */
using Excel2Json;
using UnityEngine;
using Utility;

public class CusChallengeRunState : CusRunTypeStateBasic
{
    /// <summary>
    /// Empty on purpose: without calling the base, the left button and tip button on the level
    /// panel stay visible during a challenge.
    /// </summary>
    public override void LevelCtrlEnter()
    {
    }

    public override void StartRun(CusLevelSaveInfo levelSaveInfo)
    {
        // Stored before base.StartRun because PrepareLevelData reads cusLevelManager.cusLevelInfo
        // to fill LevelMgr's current level config.
        cusLevelManager.cusLevelInfo = levelSaveInfo;
        cusLevelManager.editorLevelUI.editorMainInter.gameObject.SetActive(false);
        Singleton<LevelMgr>.Instance.curCusLevelInfo = cusLevelManager.cusLevelInfo.GetLevelConfig();
        base.StartRun(levelSaveInfo);
    }

    public override void EndRun()
    {
        cusLevelManager.editorLevelUI.editorMainInter.gameObject.SetActive(true);
        if (Singleton<CusLevelMgr>.Instance.allHistoryLevelSaveInfo != null)
        {
            // History is only written when the history collection exists; the level passed is the
            // manager's current one, which StartRun assigned.
            Singleton<CusLevelMgr>.Instance.allHistoryLevelSaveInfo.AddLevelInfo(CustomEditorLevelManager.instance.cusLevelInfo, false);
        }
        base.EndRun();
        // Runs after base.EndRun, so Idle below replaces the Brush mode the base sets.
        CustomEditorLevelManager.instance.cusLevelInfo.challengeCount++;
        Singleton<LevelMgr>.Instance.isReplay = false;
        CustomEditorLevelManager.instance.AlaterMode(CustomEditorLevelManager.ModeType.Idle);
    }
    public override void LevelLoadEnd()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<UPDLevel>().StartDispalyLoadEnd();
        // This override does not call the base, so camera finishing and LevelStart are left to the
        // level panel's load-end display.
        Singleton<PlayerMgr>.Instance.StaminaMgr.ExpendStamina(1);
    }
}
