/*
 * Scripted first tutorial run as a chain of coroutines: Step1 waits for the guide camera panel to
 * close, Step2 walks the player to a first point and asks for a block to be dragged into place,
 * DragRelease1 judges the drop and starts Step3, which repeats the pattern for a second block, and
 * DragRelease2 starts Step4, which ends the guide. The steps share blockBase, guideFinger and the
 * game's pauseGame flag, pausing while a message or drag prompt is up and resuming for walking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;
/// <summary>
/// 第一个教学
/// </summary>
public class Guide0_0_0 : GuideBasic
{
    /// <summary>
    /// Finger targets, visited in numeric order; dianji1 to dianji3 give only their x to
    /// AwaitPlayerMoveToTargetPos, dianji4 to dianji6 their full 2D position.
    /// </summary>
    public Transform dianji1;//第一个点击指示
    public Transform dianji2;
    public Transform dianji3;
    public Transform dianji4;
    public Transform dianji5;
    public Transform dianji6;
    public Transform tuodong1;
    public Transform tuodong2;

    /// <summary>
    /// Message anchors: the first Step2 message uses index 0, every later one index 2.
    /// </summary>
    public Transform[] uiPos;//引导点

    /// <summary>
    /// Groups shown as the tutorial advances; groups 1 to 4 are deactivated once the player has
    /// moved on.
    /// </summary>
    public GridAminGroup gridAmin1;
    public GridAminGroup gridAmin2;
    public GridAminGroup gridAmin3;
    public GridAminGroup gridAmin4;
    public GridAminGroup gridAmin5;
    public SpriteRenderer x1;
    public SpriteRenderer x2;
    public Sprite errorSpr;
    public Sprite correctSpr;
    public SpriteRenderer bg;//蒙班 
    public TweenAlpha twen1;
    public TweenAlpha twen2;
   
    GuideFinger guideFinger;//手指
    UPDLevel updlevel;

    GameObject blockObj;
    /// <summary>
    /// The dragged block under guidance: set by the first DragRelease call after it is null, polled
    /// by the Step loops, and cleared in Step3 so the second task captures a new block.
    /// </summary>
    BlockBase blockBase;

    /// <summary>
    /// The game stays paused through the intro panel; Step2 unpauses it one frame after that
    /// panel's close callback.
    /// </summary>
    protected override void StartLogic()
    {
        
        LevelLifeTime.Instance.pauseGame = true;
        updlevel = SingletonMonoBehaviour<Utility.UIManager>.Instance.GetPanelDecorator<UPDLevel>(true);
        StartCoroutine(Step1());
    }
    /// <summary>
    /// Removes both drag listeners whatever stage was reached, since Step3 and Step4 remove them
    /// only when they get that far.
    /// </summary>
    protected override void StopLogic()
    {
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.DragRelease, DragRelease1);
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.DragRelease, DragRelease2);
    }

    /// <summary>
    /// Opens the guide camera panel and continues only from its close callback, which destroys the
    /// panel and starts Step2; this coroutine itself ends after one frame.
    /// </summary>
    IEnumerator Step1()
    {
        GuideCameraPanel.OpenGuideCameraPanel(null, () => {
            SingletonMonoBehaviour<Utility.UIManager>.Instance.HidePanel("GuideCameraPanel", PanelHideType.Destroy);
            StartCoroutine(Step2());
        });
        yield return 0;
    }
    IEnumerator Step2()
    {
        yield return 0;
        LevelLifeTime.Instance.pauseGame = false;
        guideFinger = ShowFinger(dianji1);//显示手指
        float endX = dianji1.position.x;
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006029), uiPos[0]);
        // Pausing below waits until pathControl reports no path in progress, not just until the
        // target x is reached.
        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(endX));
        while (LevelLifeTime.Instance.levelCtrl.characterControl.pathControl.isPathing)
        {
            yield return 0;
        }
        LevelLifeTime.Instance.pauseGame = true;
        guideUIPanel.RecycleFinger(guideFinger);
        gridAmin1.ShowAmin();
        gridAmin2.ShowAmin();
        yield return new WaitForSeconds(1.2f);
        updlevel.pnLevel.ShowTwRitBut();
        bg.gameObject.SetActive(true);
        //蒙班坐标
        bg.transform.position = FollowCamera.Instance.transform.position - FollowCamera.Instance.transform.position.z * Vector3.forward;
        // Order 49 keeps the mask under twen1's sprite, which is set to 60 below, so the target
        // sprite draws above it.
        bg.sortingOrder = 49;
        // The finger is fetched in FocalToTarget's callback and then moves from the UI button
        // toward twen1.
        FollowCamera.Instance.FocalToTarget(new Vector3(9f, 8.5f, -10f), 5, delegate()
        {
            guideFinger = guideUIPanel.GetFinger();
            guideFinger.MoveTargetTransform(updlevel.pnLevel.twRitBut.transform, twen1.transform, true);
        });
        twen1.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 60;
        // The limit sits at twen1 while the drag task runs; DragRelease1 resets it to Vector3.zero
        // once the drop is judged reachable.
        updlevel.pnLevel.blockLimitPos = twen1.transform.position;
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006030), uiPos[2]);
        SingletonMonoBehaviour<Utility.UIManager>.Instance.OpenUICamareEvent();
        Singleton<EventManager>.Instance.AddEventListener(EventID.DragRelease, DragRelease1);
        // Polls each frame until blockBase.isTread is set with the platform of grid cell (10, 7)
        // reachable; an unreachable state resets the block, moves the character back to (6, 8, 0)
        // and refreshes its platform, then keeps polling. Leaving the loop ends Step2, since Step3
        // is started by DragRelease1.
        while (true)
        {
            if (blockBase != null && blockBase.isTread)
            {
                Cube desCube = (Cube)LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(new Vector2(10, 7));
                if (!CanReach(LevelLifeTime.Instance.levelCtrl.characterControl.myPla, desCube.onwerPlatform))//判断是否能通过 不能通过的话 
                {//还原
                    blockBase.CloasStaet();
                    blockObj = null;
                    LevelLifeTime.Instance.levelCtrl.characterControl.transform.position = new Vector3(6, 8, 0);
                    LevelLifeTime.Instance.levelCtrl.characterControl.GetMyCurPla();
                }
                else
                    break;
                // Reached only after a reset, because the reachable branch breaks first.
                Debug.Log(" blockBase._cantMove");
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Only the first release after blockBase is null takes the block from data[0]; later releases
    /// reuse it, and each release is judged against the platform of grid cell (10, 7).
    /// </summary>
    void DragRelease1(params object[] data)//拖动方块
    {
        if (blockBase == null)
        {
            blockBase = (BlockBase)data[0];
        }
        Cube cube = (Cube)LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(new Vector2(10, 7));
        if (CanReach(LevelLifeTime.Instance.levelCtrl.characterControl.myPla, cube.onwerPlatform))//判断是否能通过 不能过的话 还原 
        {
            Debug.Log("能过");
            x1.color = Color.green;
            x1.sprite = correctSpr;
            // Step3 starts before the cleanup below, but its first statement yields a frame, so
            // the mask, limit and finger are already reset when it fetches its new finger.
            StartCoroutine(Step3());
       
            bg.gameObject.SetActive(false);
            updlevel.pnLevel.blockLimitPos = Vector3.zero;
            LevelLifeTime.Instance.pauseGame = false;
            guideUIPanel.RecycleFinger(guideFinger);
            guideUIPanel.CloasMassge();
            // The lambda sets canNotMove once this move ends, not immediately.
            blockBase.moveEndCallBack = () => { blockBase.canNotMove = true; };

            SpriteRenderer[] spr = blockBase.transform.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < spr.Length; i++)
            {
                // Each sprite drops 20 sorting orders, e.g. an order of 65 becomes 45.
                spr[i].sortingOrder -= 20;
            }
        }
        else //不能过的话 还原
        {
            StopCoroutine(Step3());
            x1.color = Color.red;
            x1.sprite = errorSpr;
            guideUIPanel.RecycleFinger(guideFinger);
            guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006031), uiPos[2]);
                
        }
        updlevel.pnLevel.twRitBut.PlayReverse();
    }
    /// <summary>
    /// Walks the player to dianji2, spotlights the placed block on the Guidel3D layer until a
    /// click, walks through dianji3 and dianji4 while showing grid groups 3 to 5, then sets up the
    /// second drag task at grid cell (12, 13) and polls it like Step2.
    /// </summary>
    IEnumerator Step3()
    {
        yield return 0;
        guideFinger = guideUIPanel.GetFinger();
        guideFinger.MoveToPos(dianji2);
        float endX = dianji2.position.x;
        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(endX));
        yield return new WaitForSeconds(0.2f);
        gridAmin1.gameObject.SetActive(false);
        gridAmin2.gameObject.SetActive(false);
        guideUIPanel.RecycleFinger(guideFinger);
        // DragRelease1 is removed only here, after the walk; until then each release still calls
        // it.
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.DragRelease, DragRelease1);
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006032), uiPos[2]);

        // The block's own layer is saved so it can be restored after the spotlight.
        int blockLayer = blockBase.gameObject.layer;
        UtilTools.SetGameObjctLayer("Guidel3D", blockBase.gameObject, true);
        guideUIPanel.Set3DCameraInfo();
        LevelLifeTime.Instance.pauseGame = true;
        // Any left mouse button release anywhere ends the spotlight; the check runs once per
        // frame.
        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                break;
            }
            yield return 0;
        }
        guideUIPanel.CloasMassge();
        UtilTools.SetGameObjctLayer(blockLayer, blockBase.gameObject, true);
        guideUIPanel.Cloas3DCamera();
        LevelLifeTime.Instance.pauseGame = false;
        gridAmin3.ShowAmin();
        yield return new WaitForSeconds(1.2f);
        guideFinger = ShowFinger(dianji3);//显示手指
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006033), uiPos[2]);
        endX = dianji3.position.x;
        yield return StartCoroutine(AwaitPlayerMoveToTargetPos(endX));
        gridAmin3.gameObject.SetActive(false);
        gridAmin4.ShowAmin();
        guideUIPanel.RecycleFinger(guideFinger);
        yield return new WaitForSeconds(1.2f);
        guideFinger = ShowFinger(dianji3);
        guideFinger.MoveToPos(dianji4);
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006034), uiPos[2]);
         yield return StartCoroutine(AwaitPlayerMoveToTargetPos((Vector2)dianji4.position));
        while (LevelLifeTime.Instance.levelCtrl.characterControl.pathControl.isPathing)
        {
            yield return 0;
        }
        LevelLifeTime.Instance.pauseGame = true;
        gridAmin4.gameObject.SetActive(false);
        gridAmin5.ShowAmin();
        guideUIPanel.RecycleFinger(guideFinger);
        yield return new WaitForSeconds(1.2f);
        guideUIPanel.RecycleFinger(guideFinger);
        updlevel.pnLevel.ShowTwRitBut();
        // Cleared so the next DragRelease2 captures a fresh block; otherwise the polling loop
        // below would check the first block, whose isTread may already be set.
        blockBase = null;
        bg.gameObject.SetActive(true);
        //蒙班坐标
        bg.transform.position = FollowCamera.Instance.transform.position - FollowCamera.Instance.transform.position.z * Vector3.forward;
        bg.sortingOrder = 50;
        twen2.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 60;
        updlevel.pnLevel.blockLimitPos = twen2.transform.position;
        guideUIPanel.CloasMassge();
        FollowCamera.Instance.FocalToTarget(new Vector3(8.3f, 10, -10), 5, delegate()
        {
            guideFinger = guideUIPanel.GetFinger();
            guideFinger.MoveTargetTransform(updlevel.pnLevel.twRitBut.transform, twen2.transform, true);
        });
        Singleton<EventManager>.Instance.AddEventListener(EventID.DragRelease, DragRelease2);
        SingletonMonoBehaviour<Utility.UIManager>.Instance.OpenUICamareEvent();
        // Same polling as Step2 for cell (12, 13), resetting the character to (15, 10, 0); Step4
        // is started by DragRelease2, not by this loop ending.
        while (true)
        {
            if (blockBase != null && blockBase.isTread)
            {
                Cube desCube = (Cube)LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(new Vector2(12, 13));
                if (!CanReach(LevelLifeTime.Instance.levelCtrl.characterControl.myPla, desCube.onwerPlatform))//判断是否能通过 不能通过的话 还原
                {
                    blockBase.CloasStaet();
                    LevelLifeTime.Instance.levelCtrl.characterControl.transform.position = new Vector3(15, 10, 0);
                    LevelLifeTime.Instance.levelCtrl.characterControl.GetMyCurPla();
                }
                else
                    break;
                Debug.Log(" blockBase._cantMove");
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Same judging as DragRelease1 but for grid cell (12, 13) and Step4; it does not lower the
    /// block's sprites, and its failure branch shows no new message.
    /// </summary>
    void DragRelease2(params object[] data)
    {
        if (blockBase == null)
        {
            blockBase = (BlockBase)data[0];
        }
        Cube cube = (Cube)LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(new Vector2(12, 13));
        if (CanReach(LevelLifeTime.Instance.levelCtrl.characterControl.myPla, cube.onwerPlatform))//判断是否能通过 不能过的话 还原 
        {
            Debug.Log("能过");
            blockBase.moveEndCallBack = () => { blockBase.canNotMove = true; };
            x2.color = Color.green;
            x2.sprite = correctSpr;

            StartCoroutine(Step4());
            bg.gameObject.SetActive(false);
            updlevel.pnLevel.blockLimitPos = Vector3.zero;
            LevelLifeTime.Instance.pauseGame = false;
            
            guideUIPanel.CloasMassge();
            guideUIPanel.RecycleFinger(guideFinger);
        }
        else//不能过的话 还原 
        {
            guideUIPanel.RecycleFinger(guideFinger);
            StopCoroutine(Step4());
            x2.color = Color.red;
            x2.sprite = errorSpr;
            Debug.Log("不能过");
        }
        updlevel.pnLevel.twRitBut.PlayReverse();
    }

    /// <summary>
    /// Walks to dianji5, drops the DragRelease2 listener, resets and disables twen2, waits for a
    /// click on a message, walks to dianji6 and ends the guide with StopGuide.
    /// </summary>
    IEnumerator Step4()
    {
        yield return 0;
        guideFinger = guideUIPanel.GetFinger();
        guideFinger.MoveToPos(dianji5);
        yield return StartCoroutine(AwaitPlayerMoveToTargetPos((Vector2)dianji5.position));
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.DragRelease, DragRelease2);
        twen2.ResetToBeginning();
        // Resetting before disabling leaves twen2 at its first frame rather than where it stopped.
        twen2.enabled = false;
        guideUIPanel.RecycleFinger(guideFinger);
        guideUIPanel.ShowMassge(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1006035), uiPos[2]);
             while (true)
             {
                 if (Input.GetMouseButtonUp(0))
                 {
                     break;
                 }
                 yield return 0;
             }
             guideUIPanel.CloasMassge();
             guideFinger = guideUIPanel.GetFinger();
             guideFinger.MoveToPos(dianji6);
             yield return StartCoroutine(AwaitPlayerMoveToTargetPos((Vector2)dianji6.position));

             StopGuide();
    }
}
