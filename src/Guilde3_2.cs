/*
 * Shows a one-tap hint for the level. StartHint runs Step4, which lets the game run, shows a
 * message and moves the tip objects onto the guide 3D layer. After a tap it restores the Default
 * layer, adds the level type to LevelMgr.guideHint and stops the guide. StartLogic is empty, so
 * the GameStart path shows nothing.
 */
using System.Collections;
using UnityEngine;
using Utility;
public class Guilde3_2 : GuideBasic {
    UPDLevel updLevel;
    GuideFinger guideFinger;
    protected override void StartLogic() {

    }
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
        // Clears the pause flag so the level keeps running under the hint.
        LevelLifeTime.Instance.pauseGame = false;
        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1007112), new Vector3(0f, 150f));
        guideUIPanel.Set3DCameraInfo();
        // Tips move to the guide layer only until the tap; they are then put back on Default.
        UtilTools.SetGameObjctLayer("Guidel3D", LevelLifeTime.Instance.levelCtrl.tipCtrl.tipParent);
        // Polls each frame until the left mouse button is released.
        while (true) {
            if (Input.GetMouseButtonUp(0)) {
                break;
            }
            yield return 0;
        }

        UtilTools.SetGameObjctLayer("Default", LevelLifeTime.Instance.levelCtrl.tipCtrl.tipParent);
        guideUIPanel.Cloas3DCamera();

        guideUIPanel.CloasMassge();
        Singleton<LevelMgr>.Instance.guideHint.Add((int)LevelLifeTime.Instance.levelCtrl.LevelData.LevelType);
        StopGuide();
    }
}
