/*
 * Explains hint markers in two click-through stages. Step4 renders all blocks and the object tip
 * cubes through the guide's 3D camera under one message, then switches to the other tip cubes
 * under a second message. It then restores layers, records this level type in LevelMgr.guideHint
 * and ends the guide. StartLogic does nothing; Step4 runs from StartHint or HintSatrt. StopLogic
 * only removes the LevelHint listener and leaves a running Step4 going.
 */
using System.Collections;
using UnityEngine;
using Utility;
using DG.Tweening;
using System.Collections.Generic;

public class Guide2_2 : GuideBasic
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


        guideUIPanel.Set3DCameraInfo();

        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.BlockList.Count; i++)
        {
            UtilTools.SetGameObjctLayer("Guidel3D", LevelLifeTime.Instance.levelCtrl.BlockList[i].gameObject, true);
        }

        // currTipCube is split by isObjTip: object tips are shown in the first stage and the rest
        // in the second.
        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.tipCtrl.currTipCube.Count; i++)
        {
            TipCube tipCube = LevelLifeTime.Instance.levelCtrl.tipCtrl.currTipCube[i];

            if (tipCube.isObjTip)
            {
                UtilTools.SetGameObjctLayer("Guidel3D", tipCube.gameObject, true);
            }
        }

        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1007114), new Vector3(0, 150, 0));

        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                break;
            }

            yield return 0;
        }

        // Blocks return to the fixed Block layer and tip cubes to Default, not to layers saved
        // before the change.
        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.BlockList.Count; i++)
        {
            UtilTools.SetGameObjctLayer("Block", LevelLifeTime.Instance.levelCtrl.BlockList[i].gameObject, true);
        }

        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.tipCtrl.currTipCube.Count; i++)
        {
            TipCube tipCube = LevelLifeTime.Instance.levelCtrl.tipCtrl.currTipCube[i];

            if (tipCube.isObjTip)
            {
                UtilTools.SetGameObjctLayer("Default", tipCube.gameObject, true);
            }
        }

        guideUIPanel.CloasMassge();

        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1007115), new Vector3(0, 150, 0));


        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.tipCtrl.currTipCube.Count; i++)
        {
            TipCube tipCube = LevelLifeTime.Instance.levelCtrl.tipCtrl.currTipCube[i];

            if (!tipCube.isObjTip)
            {
                UtilTools.SetGameObjctLayer("Guidel3D", tipCube.gameObject, true);
            }
        }

        // Skipping a frame matters: GetMouseButtonUp stays true for the whole frame of the release
        // that ended the first wait, so without this yield the second loop would end at once.
        yield return 0;
    
        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                break;
            }

            yield return 0;
        }

        guideUIPanel.Cloas3DCamera();

        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.tipCtrl.currTipCube.Count; i++)
        {
            TipCube tipCube = LevelLifeTime.Instance.levelCtrl.tipCtrl.currTipCube[i];

            if (!tipCube.isObjTip)
            {
                UtilTools.SetGameObjctLayer("Default", tipCube.gameObject, true);
            }
        }

        guideUIPanel.CloasMassge();

        LevelMgr.Instance.guideHint.Add((int)LevelLifeTime.Instance.levelCtrl.LevelData.LevelType);

        StopGuide();
    }


    #endregion
}
