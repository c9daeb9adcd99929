/*
 * Runs a drag-and-step tutorial in a level. StartLogic hides the line and tip buttons, and Step2
 * points a finger from a panel button to the tuodong1 spot and shows the fangkuai marker.
 * DragRelease tracks each dropped block. A drop within 0.5 units of tuodong1 ends the drag phase,
 * and Step3 highlights the block counter until a tap. StandingCubeAlter and the HintBlock lambda
 * then watch cube changes: a correctly placed block leads on to Step4 or Step5, while a block left
 * away from tuodong1 calls StopGuide. The last coroutines wait for upward gravity and for the
 * player to reach the x of dianji2, dianji3 and dianji4 in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;
public class Guide5_1 : GuideBasic {
    public Transform tuodong1;
    public Transform dianji1;
    public Transform dianji2;
    public Transform dianji3;
    public Transform dianji4;
    public Transform[] uiPos;
    UPDLevel updLevel;


    /// <summary>
    /// Last block passed to DragRelease. The HintBlock lambda reads this field each time it runs,
    /// so a later release retargets the check.
    /// </summary>
    BlockBase blockObj;
    /// <summary>
    /// Marker shown from Step2 until Step4 hides it.
    /// </summary>
    public GameObject fangkuai;

    GuideFinger guideFinger;
    /// <summary>
    /// Holds the current lambda so it can be removed by reference from HintBlock, from the lambda
    /// itself and from StopLogic.
    /// </summary>
    EventManager.OnEventCallBack blockTreadCheck;
    protected override void StartLogic() {
        updLevel = UIManager.Instance.GetPanelDecorator<UPDLevel>(true);
        StartCoroutine(Step1());
    }
    /// <summary>
    /// Removes all three listeners, including the lambda in blockTreadCheck, because StopGuide can
    /// fire from any step.
    /// </summary>
    protected override void StopLogic() {
        EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, StandingCubeAlter);
        EventManager.Instance.RemoveEventListener(EventID.DragRelease, DragRelease);
        EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, blockTreadCheck);
    }
    public IEnumerator Step1() {
        updLevel.pnLevel.showLineBtn.SetActive(false);
        updLevel.pnLevel.tipBtn.SetActive(false);
        // Step2 waits one frame before it fetches the finger, so the button hiding above comes
        // first.
        StartCoroutine(Step2());
        yield return 0;
    }
    public IEnumerator Step2() {
        yield return 0;
        guideFinger = guideUIPanel.GetFinger();
        guideFinger.MoveTargetTransform(updLevel.pnLevel.twRitBut.transform, tuodong1);
        fangkuai.SetActive(true);
        // Listens only while the drag phase is open. It is removed on a successful drop or in
        // StopLogic.
        EventManager.Instance.AddEventListener(EventID.DragRelease, DragRelease);
    }

    void DragRelease(params object[] data) {
        Debug.Log("DragRelease");
        // The first event argument is cast to BlockBase, so the event must carry a block there.
        BlockBase block = (BlockBase)data[0];
        if (block != null) {


            // StopCoroutine with a new enumerator stops nothing, so each release starts another
            // HintBlock; HintBlock removes the old blockTreadCheck first, so only one lambda stays
            // registered.
            StopCoroutine(HintBlock());
            StartCoroutine(HintBlock());
            // HintBlock yields a frame before it registers its lambda, so this field is set by the
            // time the lambda can run.
            blockObj = block;
            // 0.5 units is the acceptance radius. A block at (12.3, 5) with tuodong1 at (12, 5) is
            // 0.3 away and passes.
            if (Vector3.Distance(block.transform.position, tuodong1.position) < 0.5f) {
                EventManager.Instance.RemoveEventListener(EventID.DragRelease, DragRelease);
                guideUIPanel.RecycleFinger(guideFinger);
                guideUIPanel.CloasMassge();
                StartCoroutine(Step3());
            }
            else {
                guideFinger.StopMove();
                // On a miss, the finger restarts from the block's current position toward the
                // target.
                guideFinger.MoveTargetTransform(block.transform, tuodong1, false);
            }
        }
    }


    public IEnumerator Step3() {
        yield return 0;
        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1006049, "&Icon_E&"), new Vector3(0, 167, 0));
        guideUIPanel.RecycleFinger(guideFinger);
        guideUIPanel.SetNGUIObjDepth(updLevel.pnLevel.blockCountObj);
        // Polls each frame until the left mouse button is released.
        while (true) {
            if (Input.GetMouseButtonUp(0)) {
                break;
            }
            yield return 0;
        }
        guideUIPanel.CloseLasetPanel();

        guideFinger = ShowFinger(dianji1);
        guideUIPanel.CloasMassge();
        // From here, cube changes are checked against the tuodong1 spot.
        EventManager.Instance.AddEventListener(EventID.StandingCubeAlter, StandingCubeAlter);
    }
    /// <summary>
    /// Handles a standing-cube change. A cube within 0.5 of tuodong1 removes this listener, shows
    /// the next message and starts Step4; any other cube only closes the arrow and recycles the
    /// finger.
    /// </summary>
    void StandingCubeAlter(params object[] data) {
        Cube cube = (Cube)data[0];
        BlockBase block = cube.gameObject.GetComponent<BlockBase>();
        if (block != null) {
            if (Vector3.Distance(block.transform.position, tuodong1.position) < 0.5f) {
                EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, StandingCubeAlter);

                guideUIPanel.CloasMassgeArrow();
                guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1006076), uiPos[0]);
                StartCoroutine(Step4());
            }
            else {
                guideUIPanel.CloasMassgeArrow();
                guideUIPanel.RecycleFinger(guideFinger);
            }
        }
    }
    /// <summary>
    /// Replaces the tread check. If blockObj itself changes while away from tuodong1, the guide
    /// stops. If another cube changes while blockObj is trodden, the guide stops when blockObj is
    /// away, or otherwise unregisters and starts Step5.
    /// </summary>
    IEnumerator HintBlock() {
        yield return 0;
        EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, blockTreadCheck);
        blockTreadCheck = (data1) => {
            Cube cube = (Cube)data1[0];
            if (blockObj.gameObject == cube.gameObject && Vector3.Distance(blockObj.transform.position, tuodong1.position) > 0.5f) {
                guideUIPanel.RecycleFinger(guideFinger);
                guideUIPanel.CloasMassge();
                guideUIPanel.CloasMassgeArrow();
                StopGuide();
            }
            if (blockObj.gameObject != cube.gameObject && blockObj.isTread == true) {
                if (Vector3.Distance(blockObj.transform.position, tuodong1.position) > 0.5f) {
                    StopGuide();
                }
                else {
                    EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, blockTreadCheck);
                    StartCoroutine(Step5());
                }
            }
        };

        EventManager.Instance.AddEventListener(EventID.StandingCubeAlter, blockTreadCheck);
    }
    public IEnumerator Step4() {
        yield return 0;
        fangkuai.SetActive(false);
        // Polls until the gravity converter reports Up.
        while (LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravity != GlobalConfig.Gravity.Up) {
            yield return 0;
        }
        guideUIPanel.CloasMassge();
        guideUIPanel.RecycleFinger(guideFinger);
        guideFinger = ShowFinger(dianji2);
        // Only the x coordinate within 0.5 is checked. For example, with dianji2 at x 12, a player
        // at 11.6 passes at any height.
        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(dianji2.position.x));
    }
    /// <summary>
    /// Walks the player through dianji2, dianji3 and dianji4 in that order. A gravity-up wait comes
    /// before the last leg, and the guide stops at the end.
    /// </summary>
    IEnumerator Step5() {
        float endX = dianji2.position.x;
        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(endX));
        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1006077), uiPos[0]);
        guideFinger.MoveToPos(dianji3);
        endX = dianji3.position.x;
        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(endX));
        guideFinger.MoveToPos(dianji1);

        while (LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravity != GlobalConfig.Gravity.Up) {
            yield return 0;
        }
        guideUIPanel.CloasMassge();
        guideFinger.MoveToPos(dianji4);
        endX = dianji4.position.x;
        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(endX));
        guideUIPanel.RecycleFinger(guideFinger);
        StopGuide();
    }
}
