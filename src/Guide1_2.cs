/*
 * Shows a hint walkthrough. Step4 unpauses the game, shows a localized message and renders the tip
 * objects through the guide's 3D camera. After a mouse release it restores them, hides the camera
 * and message, and records this level type in LevelMgr.guideHint before ending the guide.
 * StartLogic does nothing, so Step4 runs only from StartHint or HintSatrt.
 */
using System.Collections;
using UnityEngine;
using Utility;
using DG.Tweening;
using System.Collections.Generic;

public class Guide1_2 : GuideBasic
{
    #region 消息响应
    #endregion

    private UPDLevel updLevel;

    private GuideFinger guideFinger;

    #region 重写方法

    protected override void StartLogic()
    {
    }


    public override void StartHint()
    {
        updLevel = UIManager.Instance.GetPanelDecorator<UPDLevel>(true);

       

        StartCoroutine(Step4());
    }

    protected override void StopLogic()
    {
        StopAllCoroutines();
        EventManager.Instance.RemoveEventListener(EventID.LevelHint, HintSatrt);
    }


    #endregion

    #region 私有方法

    private void HintSatrt(params object[] data)
    {
        StartCoroutine(Step4());
    }
    private IEnumerator Step4()
    {
        yield return 0;

        LevelLifeTime.Instance.pauseGame = false;

        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1007112), new Vector3(0,  -234, 0));

        guideUIPanel.Set3DCameraInfo();

        // Moving the tip parent and its children onto the Guidel3D layer lets the camera set up
        // just above show them; after the click they go back to Default, not to a saved layer.
        UtilTools.SetGameObjctLayer("Guidel3D", LevelLifeTime.Instance.levelCtrl.tipCtrl.tipParent, true);

        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                break;
            }

            yield return 0;
        }

        UtilTools.SetGameObjctLayer("Default", LevelLifeTime.Instance.levelCtrl.tipCtrl.tipParent, true);

        guideUIPanel.Cloas3DCamera();

        guideUIPanel.CloasMassge();

        LevelMgr.Instance.guideHint.Add((int)LevelLifeTime.Instance.levelCtrl.LevelData.LevelType);

        StopGuide();
    }


    #endregion
}
