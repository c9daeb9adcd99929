/*
 * Drives a scripted tutorial through a fixed chain of coroutines and event handlers. It highlights
 * blocks, points a finger at marker objects and waits until the player walks past them. It also
 * animates drag hints and waits for a drag that makes a fixed grid cell reachable from the
 * player's platform. Each step starts the next one, either directly or from a DragRelease or
 * StandingCubeAlter handler that unsubscribes itself once its condition holds. The game stays
 * paused from StartLogic until the first click, and StartSF callbacks pause it again around its
 * popup. StopLogic removes all three listeners, but coroutines started here keep running.
 */
using System.Collections;
using Utility;
using DG.Tweening;
using UnityEngine;

public class Guide2_1 : GuideBasic
{
    #region 消息响应
    #endregion

    /// <summary>
    /// Marker objects for the finger; for dianji1, dianji3, dianji4 and dianji5, the x position is
    /// also the target the player must walk to.
    /// </summary>
    public GameObject dianji1;

    public GameObject dianji2;

    public GameObject dianji3;

    public GameObject dianji4;

    public GameObject dianji5;

    private GuideFinger guideFinger;

    /// <summary>
    /// Curve given to the finger's movement for both drag hints.
    /// </summary>
    public AnimationCurve yOff;

    /// <summary>
    /// Start and end points of the first drag-hint animation, shown in Step1_2.
    /// </summary>
    public Transform moveStart1;
    public Transform moveEnd1;

    /// <summary>
    /// Start and end points of the second drag-hint animation, shown in Step5.
    /// </summary>
    public Transform moveStart2;
    public Transform moveEnd2;

    /// <summary>
    /// Only the first entry is read, as the anchor for the messages in Step1 and Step1_2.
    /// </summary>
    public Transform[] uiPos;

    #region 重写方法

    private UPDLevel updLevel;

    /// <summary>
    /// First cube with a BlockSleep component that the player stood on; a later move to any other
    /// cube starts the StartSF popup.
    /// </summary>
    private GameObject blockObj;

    protected override void StartLogic()
    {
        updLevel = UIManager.Instance.GetPanelDecorator<UPDLevel>(true);

        LevelLifeTime.Instance.pauseGame = true;

        StartCoroutine(Step1());
    }

    protected override void StopLogic()
    {
        EventManager.Instance.RemoveEventListener(EventID.DragRelease, DragRelease1);
        EventManager.Instance.RemoveEventListener(EventID.DragRelease, DragRelease2);
        EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, StandingCubeAlter);
    }

    #endregion

    #region 私有方法
    private IEnumerator Step1()
    {
        updLevel.pnLevel.showLineBtn.SetActive(false);
        updLevel.pnLevel.tipBtn.SetActive(false);
        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1006040), uiPos[0]);

        // Only the first block's layer is saved, and every block is restored to it, so this
        // assumes BlockList is non-empty and all blocks share that layer.
        int blockLaye = LevelLifeTime.Instance.levelCtrl.BlockList[0].gameObject.layer;

        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.BlockList.Count; i++)
        {
            UtilTools.SetGameObjctLayer("Guidel3D", LevelLifeTime.Instance.levelCtrl.BlockList[i].gameObject, true);
        }

        guideUIPanel.Set3DCameraInfo();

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

        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.BlockList.Count; i++)
        {
            UtilTools.SetGameObjctLayer(blockLaye, LevelLifeTime.Instance.levelCtrl.BlockList[i].gameObject, true);
        }

        LevelLifeTime.Instance.pauseGame = false;

        guideUIPanel.CloasMassge();

        guideFinger = ShowFinger(dianji1.transform);

        // Waiting on the nested coroutine holds Step1 here until the player reaches dianji1's x
        // position; only then does Step1_2 start.
        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(dianji1.transform.position.x));

        StartCoroutine(Step1_2());

    }

    private IEnumerator Step1_2()
    {
        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1006041), uiPos[0]);

        guideUIPanel.RecycleFinger(guideFinger);


        // Falls back to the first block if none is movable; in that case nothing is highlighted,
        // but the same block's layer is still restored later.
        BlockBase block = LevelLifeTime.Instance.levelCtrl.BlockList[0];

        int blockLaye = block.gameObject.layer;

        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.BlockList.Count; i++)
        {
            if (!LevelLifeTime.Instance.levelCtrl.BlockList[i].canNotMove)
            {
                block = LevelLifeTime.Instance.levelCtrl.BlockList[i];
                UtilTools.SetGameObjctLayer("Guidel3D", block.gameObject, true);
                break;
            }
        }

        guideUIPanel.Set3DCameraInfo();

        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                break;
            }

            yield return 0;
        }

        guideUIPanel.Cloas3DCamera();

        UtilTools.SetGameObjctLayer(blockLaye, block.gameObject, true);

        guideUIPanel.CloasMassge();

        guideFinger = guideUIPanel.GetFinger();

        guideFinger.fingerMove.yOff = yOff;

        // Animates a drag from moveStart1 to moveEnd1. Both listeners are added afterwards, so
        // only drags released after this step are judged.
        guideFinger.MoveTargetTransform(moveStart1, moveEnd1, false);
        EventManager.Instance.AddEventListener(EventID.DragRelease, DragRelease1);
        EventManager.Instance.AddEventListener(EventID.StandingCubeAlter, StandingCubeAlter);
    }

    private void DragRelease1(params object[] data)
    {
        // Cell (14, 8) is the goal of the first drag. The drag counts only when its platform is
        // reachable from the player's current platform; otherwise the finger keeps animating and
        // the listener stays.
        Cube cube = LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(new Vector2(14, 8)) as Cube;

        if (CanReach(LevelLifeTime.Instance.levelCtrl.characterControl.myPla, cube.onwerPlatform))
        {
            UnityEngine.Debug.Log("能过");

            EventManager.Instance.RemoveEventListener(EventID.DragRelease, DragRelease1);

            guideFinger.StopMove();

            guideUIPanel.RecycleFinger(guideFinger);

            StartCoroutine(Step2());
        }
        else
        {
            UnityEngine.Debug.Log("不能过");
        }
    }



    private IEnumerator Step2()
    {
        yield return 0;

        guideFinger = ShowFinger(dianji2.transform);
    }

    private void StandingCubeAlter(params object[] data)
    {

        Cube cube = data[0] as Cube;

        // The first cube with a BlockSleep that the player stands on is remembered. If the target
        // cannot be reached from there, the guide is stopped.
        if (blockObj == null)
        {
            BlockSleep block = cube.gameObject.GetComponent<BlockSleep>();

            if (block != null)
            {
                // Reachability is checked here when the player first steps onto the BlockSleep
                // cube; if it fails, the guide is stopped. blockObj is still assigned afterwards.
                Cube targetcube = LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(new Vector2(14, 8)) as Cube;

                if (!CanReach(LevelLifeTime.Instance.levelCtrl.characterControl.myPla, targetcube.onwerPlatform))
                {
                    guideUIPanel.RecycleFinger(guideFinger);
                    guideUIPanel.CloasMassge();
                    EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, StandingCubeAlter);
                    StopGuide();
                }

                blockObj = cube.transform.gameObject;
            }
        }
        else
        {
            if (blockObj != cube.transform.gameObject)
            {
                guideUIPanel.CloasMassge();

                guideUIPanel.RecycleFinger(guideFinger);

                EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, StandingCubeAlter);

                LevelLifeTime.Instance.pauseGame = true;

                // Saved before StartSF so the block's layer can be restored after one of the
                // callbacks moves it onto Guidel3D.
                int blockLaye = blockObj.layer;

                // Judging by their bodies, the second callback highlights the block and counter,
                // the third hides the camera and message and pauses, and the first restores the
                // layer, unpauses, and picks Step4 or StopGuide by rechecking that cell (14, 8) is
                // reachable.
                StartSF(blockObj, new Vector3(0, 167, 0), () => {

                    guideUIPanel.CloseLasetPanel();

                    UtilTools.SetGameObjctLayer(blockLaye, blockObj, true);

                    LevelLifeTime.Instance.pauseGame = false;

                    Cube targetcube = LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(new Vector2(14, 8)) as Cube;

                    if (CanReach(LevelLifeTime.Instance.levelCtrl.characterControl.myPla, targetcube.onwerPlatform))
                    {

                        StartCoroutine(Step4());
                    }
                    else
                    {

                        StopGuide();
                    }

                }, () => {

                    guideUIPanel.SetNGUIObjDepth(updLevel.pnLevel.blockCountObj);

                    UtilTools.SetGameObjctLayer("Guidel3D", blockObj, true);

                    guideUIPanel.Set3DCameraInfo();
                }, () => {

                    guideUIPanel.Cloas3DCamera();

                    LevelLifeTime.Instance.pauseGame = true;

                    guideUIPanel.CloasMassge();
                }, 1007095, new string[] { "&Icon_C&" });
            }
        }
    }

    public IEnumerator Step3(float lasetSize, Vector3 lasetPos)
    {
        yield return 0;

        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                break;
            }

            yield return 0;
        }
    }

    public IEnumerator Step4()
    {
        yield return 0;

        guideFinger = ShowFinger(dianji3.transform);

        float endX = dianji3.transform.position.x;

        // The finger is moved on to dianji4 only after the player has walked to dianji3's x
        // position.
        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(endX));

        guideFinger.MoveToPos(dianji4.transform);

        endX = dianji4.transform.position.x;

        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(endX));

        guideUIPanel.CloasMassge();

        guideUIPanel.RecycleFinger(guideFinger);

        StartCoroutine(Step5());
    }

    public IEnumerator Step5()
    {
        yield return 0;

        guideFinger = guideUIPanel.GetFinger();

        guideFinger.fingerMove.yOff = yOff;

        guideFinger.MoveTargetTransform(moveStart2, moveEnd2, false);

        EventManager.Instance.AddEventListener(EventID.DragRelease, DragRelease2);
    }

    private void DragRelease2(params object[] data)
    {
        // Cell (4, 7) is the goal of the second drag; it is judged the same way as the first, from
        // the player's current platform.
        Cube cube = LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(new Vector2(4, 7)) as Cube;

        if (CanReach(LevelLifeTime.Instance.levelCtrl.characterControl.myPla, cube.onwerPlatform))
        {
            UnityEngine.Debug.Log("能过");

            EventManager.Instance.RemoveEventListener(EventID.DragRelease, DragRelease2);

            guideFinger.StopMove();

            guideUIPanel.RecycleFinger(guideFinger);

            StartCoroutine(Step6());
        }
        else
        {
            UnityEngine.Debug.Log("不能过");
        }
    }

    public IEnumerator Step6()
    {
        yield return 0;

        guideFinger = ShowFinger(dianji5.transform);

        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(dianji5.transform.position.x));

        guideUIPanel.RecycleFinger(guideFinger);

        guideUIPanel.CloasMassge();

        StopGuide();
    }

    #endregion

}
