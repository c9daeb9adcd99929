/*
 * Shows a one-tap level hint. StartHint runs Step4, which unpauses the game, shows a message and
 * lifts the tip objects onto the guide 3D layer until a tap. After the tap it records the level
 * type in LevelMgr.guideHint and stops the guide. StartLogic is empty, so starting through
 * GameStart shows nothing.
 */
using System.Collections;
using UnityEngine;
using Utility;
public class Guide5_2 : GuideBasic {
    UPDLevel updLevel;
    GuideFinger guideFinger;
    protected override void StartLogic() {

    }
    /// <summary>
    /// Reached through GuideBasic.ShowHintGuide once the guide panel is open and isStop is cleared.
    /// </summary>
    public override void StartHint() {
        StartCoroutine(Step4());
    }
    protected override void StopLogic() {
        EventManager.Instance.RemoveEventListener(EventID.LevelHint, HintSatrt);
    }
    private void HintSatrt(params object[] data) {
        StartCoroutine(Step4());
    }
    IEnumerator Step4() {
        yield return 0;
        // Unpauses the game so the level runs while the hint is on screen.
        LevelLifeTime.Instance.pauseGame = false;
        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1007112), new Vector3(0f, 150f));
        guideUIPanel.Set3DCameraInfo();
        // Moves the tip objects onto the guide camera's layer; after the tap they must go back on
        // Default, or they stay out of the normal view.
        UtilTools.SetGameObjctLayer("Guidel3D", LevelLifeTime.Instance.levelCtrl.tipCtrl.tipParent);
        while (true) {
            if (Input.GetMouseButtonUp(0)) {
                break;
            }
            yield return 0;
        }

        UtilTools.SetGameObjctLayer("Default", LevelLifeTime.Instance.levelCtrl.tipCtrl.tipParent);
        guideUIPanel.Cloas3DCamera();

        guideUIPanel.CloasMassge();
        // The level type is stored as an int.
        Singleton<LevelMgr>.Instance.guideHint.Add((int)LevelLifeTime.Instance.levelCtrl.LevelData.LevelType);
        StopGuide();
    }
}
