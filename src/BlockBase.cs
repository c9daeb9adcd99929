/*
 * Base behaviour for a draggable grid block. A mouse press arms a drag, and each frame the block
 * follows the pointer once it has left the press point. Releasing snaps it to the nearest free
 * whole-number cell with a short tween, and the tween's end registers it with the cube controller,
 * recomputes platform links, unlocks the character and follow camera and sends DragRelease. The
 * static isAutoAdjustPos flag is shared by all blocks, so while one block snaps no block can start
 * or finish a drag. Subclasses hook in through the virtual start, drag, put-down, player-enter and
 * exit methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Delegate = EventDelegate;

/// <summary>
/// 方块的基类.
/// </summary>
public abstract class BlockBase : MonoBehaviour, IBlock, IColliderAble,ICubeBehaviour
{

    /// <summary>
    /// Locks the block against dragging; set while it snaps into place, after the player first
    /// treads on it, and by subclasses; cleared by DragEnd and CloasStaet.
    /// </summary>
    public bool canNotMove;
    /// <summary>
    /// Becomes true only after the pointer moves away from the press point, and is cleared on
    /// release or when the mouse button goes up.
    /// </summary>
    public bool drag = false;

    public GameObject cirrus;
    public bool isTread;
    protected bool _cantBack = false;
    protected Renderer[] allRenderer;
    /// <summary>
    /// Static, so one snapping block blocks drag start, drag movement and release on every other
    /// block until its DragEnd clears it.
    /// </summary>
    public static bool isAutoAdjustPos = false;

    public GameObject putDownEffect;
    public GameObject followFx;
    /// <summary>
    /// 是否玩家触发进入
    /// </summary>
    public bool isPlayerEnter = false;
    /// <summary>
    /// 是否已经销毁.
    /// </summary>
    private bool _destroy = false;

    private bool isPointerDown = false;
    /// <summary>
    /// 是否是UI点击的
    /// </summary>
    private bool isFromUI = false;
    /// <summary>
    /// 是否开始拖拽了
    /// </summary>
    protected bool startDrag = false;
    /// <summary>
    /// 开始拖拽的位置
    /// </summary>
    Vector3 startPos;

    /// <summary>
    /// 拖拽结束回调
    /// </summary>
    public System.Action moveEndCallBack;

    private Transform mTrans;
    /// <summary>
    /// 当前方块的trans
    /// </summary>
    public Transform BlockTrans{
        // Caches the Transform on first access so later reads skip the component lookup.
        get{
            if (mTrans == null) {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    private void Start()
    {
       
        OnStart();
    }

    void OnDestroy()
    {
        // Stops running coroutines such as BlockShake so they do not touch a destroyed object.
        StopAllCoroutines();
    }

    /// <summary>
    /// 子类可继承并重写.
    /// </summary>
    protected virtual void OnStart()
    {
        // Collected once, including inactive children, for SetRendererSortingLayer to reuse.
        if (allRenderer == null) {
            allRenderer = transform.GetComponentsInChildren<Renderer>(true);
        }

        // Requires a ConfigurableObject on the same GameObject; without it this line throws.
        GetComponent<ConfigurableObject>().cubeBehaviour = this;
    }

    private void Update()
    {
        OnUpdate();
    }

    /// <summary>
    /// Clears the tread state set by PlayerEnter so the block can be dragged again.
    /// </summary>
    public void CloasStaet()
    {
        cirrus.SetActive(false);
        isTread = false;
        canNotMove = false;
    }

    /// <summary>
    /// 子类可继承并重写.
    /// </summary>
    protected virtual void OnUpdate()
    {
        // Releasing the mouse mid-drag turns off the trail here each frame, and also clears drag,
        // which OnDragRealse requires to snap.
        if (drag && Input.GetMouseButtonUp(0)) {
            drag = false;
            SwitchFollowEffect(false);
        } 
        OnDragBlock();
    }

    private void OnMouseDown()
    {
        if (LevelLifeTime.Instance == null) return;

        if (canNotMove)
            return;
        
        if (Input.touchCount >= 2)
        {
            return;
        }

        if (LevelLifeTime.Instance.levelCtrl.characterControl.pathControl.isPathing)
        {
            return;
        }

        // Locks the follow camera for the whole press; OnMouseUp, MoveEndProcess and
        // DestroyProcess unlock it.
        LevelLifeTime.Instance.levelCtrl.folCamera.canNotMove = true;

        OnDragStart();
    }

    /// <summary>
    /// 拖动的方块开始拖动
    /// </summary>
    protected virtual void OnDragStart()
    {
        if (canNotMove)
            return;
        if (isAutoAdjustPos) {
            return;
        }
        if (LevelLifeTime.Instance.levelCtrl.characterControl.pathControl.isPathing)
        {
            return;
        }
        Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.PickUp.ToString());
        startDrag = true;
        // Stored in screen pixels so a press with no movement stays a click: with press and
        // pointer both at (200,300), OnDragBlock starts no drag.
        startPos = Input.mousePosition;
    }


    private void OnMouseUp()
    {
        if (LevelLifeTime.Instance == null) return;

        if (LevelLifeTime.Instance.levelCtrl.characterControl.pathControl.isPathing)
        {
            return;
        }

        LevelLifeTime.Instance.levelCtrl.folCamera.canNotMove = false;

        startDrag = false;
        OnDragRealse();
    }

    public virtual void OnDragBlock()
    {
        if (Input.touchCount >= 2) {
            return;
        }
        // Any pixel of movement starts the drag, and this setup repeats every frame while the
        // pointer is off the press point.
        if (startDrag && Input.mousePosition != startPos) {
            
            drag = true;
            LevelLifeTime.Instance.SetAssistLineVisible(true);
            // Cancels a snap tween still running from an earlier release so its MoveEndProcess
            // does not fire during this drag.
            StopEndProcess();

            LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = true;

            SwitchFollowEffect(true);

        }

        if (canNotMove || _destroy || !drag || isAutoAdjustPos)
            return;
        
        if (LevelLifeTime.Instance.levelCtrl.characterControl.pathControl.isPathing)
        {
            return;
        }
        Dragging();
    }

    public void Dragging()
    {
        if (Input.touchCount >= 2) {
            // A second touch ends the drag through the normal release path instead of moving the
            // block.
            OnDragRealse();
            return;
        } 
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The fixed z puts the block in front of the placed blocks while it is carried.
        pos.z = -2;
        transform.position = pos;
    }

    /// <summary>
    /// 推出关卡
    /// </summary>
    public void DestroyProcess()
    {
        Debug.Log("销毁一个方块.");
        _destroy = true;
        // Takes the block out of both level lists before DragCubeBack so it is no longer treated
        // as placed.
        if (LevelLifeTime.Instance.levelCtrl.BlockList.Contains(this)) {
            LevelLifeTime.Instance.levelCtrl.BlockList.Remove(this);
        }
        if (LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList.Contains(GetComponent<Cube>())) {
            LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList.Remove(GetComponent<Cube>());
        }
        SwitchFollowEffect(false);
        Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.PutBack.ToString());
        // Undoes the count that DragEnd added when this block was placed from the UI.
        if (isFromUI) {
            LevelLifeTime.Instance.levelCtrl.UsedCubeNum -- ;
        }
        UPDLevel.instance.pnLevel.SetBlockCount();
        LevelLifeTime.Instance.levelCtrl.cubeCtrl.DragCubeBack(gameObject);
        LevelLifeTime.Instance.SetAssistLineVisible(false);

        LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = false;
        LevelLifeTime.Instance.levelCtrl.folCamera.canNotMove = false;
    }

    /// <summary>
    /// 拖拽方块释放
    /// </summary>
    public virtual void OnDragRealse()
    {
        // Acts only on a real drag; the shared isAutoAdjustPos set here stays true until DragEnd.
        if (drag && !canNotMove && !isAutoAdjustPos)
        {
            isAutoAdjustPos = true;
            canNotMove = true;
            drag = false;
            // Turning the effect off and on restarts it even if it was already active.
            putDownEffect.SetActive(false);
            putDownEffect.SetActive(true);
            DragEndProcess(false);
        }
    }

    public void DragEndProcess(bool isOwn = false)
    {
        // A later drag on the grid keeps the mark of a block that came from the UI.
        isFromUI = isFromUI || isOwn;
         MoveToNormPos(isOwn);

    }

    void StopEndProcess()
    {
        if (tp != null) {
            tp.RemoveOnFinished(eventDele);
            tp.enabled = false;
        }
    }

    void MoveToNormPos(bool isOwn = false)
    {
        Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.SetBlock.ToString());
        // Rounds to the grid, e.g. (2.6, -1.4) becomes (3, -1); z -0.2 is only the start point of
        // the occupancy ray and is replaced by 0 afterwards.
        Vector3 renderPos = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y)
            , -0.2f);
        // Starting at 3 makes the first candidate the rounded cell itself, because 3 % 4 == 3 and
        // 3 / 4 == 0 leave Pos unchanged.
        count = 3;
        renderPos = FindEmptyPosForBlock(renderPos);

        renderPos.z = 0;

        // eventDele is kept so StopEndProcess and ResetInfo can detach this completion before it
        // fires.
        tp = TweenPosition.Begin(gameObject, 0.1f, renderPos, true);
        tp.AddOnFinished(eventDele = new Delegate(() => MoveEndProcess(isOwn)));

    }

    TweenPosition tp;
    EventDelegate eventDele;
    int count = 0;
    /// <summary>
    /// Walks candidates around Pos one axis at a time with integer steps: count 3 gives Pos, 4
    /// gives x+1, 5 gives x-1, 6 gives y+1, 7 gives y-1, 8 gives x+2, and so on, recursing until a
    /// cell is free; diagonal cells are never tried.
    /// </summary>
    private Vector3 FindEmptyPosForBlock(Vector3 Pos) {
            Vector3 renderPos = Pos;
            if (count % 4 == 0) {
                renderPos.x = Pos.x + count / 4;
            } else if (count % 4 == 1) {
                renderPos.x = Pos.x - count / 4;
            } else if (count % 4 == 2) {
                renderPos.y = Pos.y + count / 4;
            } else if (count % 4 == 3) {
                renderPos.y = Pos.y - count / 4;
            }
            count++;
            // The ray runs one unit along z through the candidate cell, and a cell whose only hit
            // is this block's own collider counts as free.
            RaycastHit2D[] hit = Physics2D.LinecastAll(renderPos, renderPos + Vector3.forward * 1f);
            if (hit.Length >= 2 || (hit.Length == 1 && hit[0].collider.transform != transform)) {
                renderPos = FindEmptyPosForBlock(Pos);
            } else {
                return renderPos;
            }
            return renderPos;
    }
    /// <summary>
    /// 拖拽方块和平台结束
    /// </summary>
    private void MoveEndProcess(bool isOwn = false)
    {
        // Detached first so the completion runs only once per snap.
        tp.RemoveOnFinished(eventDele);
        SwitchFollowEffect(false);
        if (isOwn) {
            PutDown();
            if (LevelLifeTime.Instance.levelCtrl.LevelData.LevelType == GlobalConfig.LevelType.Balance) {
                LevelLifeTime.Instance.levelCtrl.BalanceCtrl.MakeBalance(UpdateCube);
            } else {
                UpdateCube();
            }
        } else  {
            if (LevelLifeTime.Instance.levelCtrl.LevelData.LevelType == GlobalConfig.LevelType.Balance) {
                LevelLifeTime.Instance.levelCtrl.BalanceCtrl.MakeBalance(UpdateCube);
                // When MakeBalance leaves balancing false, the cube is placed immediately as well.
                if (!LevelLifeTime.Instance.levelCtrl.BalanceCtrl.balancing) UpdateCube();
            } else {
                UpdateCube();
            }
        }
        if (LevelLifeTime.Instance.levelCtrl.LevelData.LevelType != GlobalConfig.LevelType.Balance) {
            // In balance levels dragging is not re-enabled here; in other levels UpdateCube also
            // re-enables it.
            UPDLevel.instance.canNotDragBlock = false;
        }
        LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = false;
        LevelLifeTime.Instance.levelCtrl.folCamera.canNotMove = false;

        // The assist line stays visible when the placement came from a UI click.
        if (!LevelLifeTime.Instance.FromUIClick) {
            LevelLifeTime.Instance.SetAssistLineVisible(false);
        }
        Utility.Singleton<Utility.EventManager>.Instance.DispatchEvent(EventID.DragRelease, this);
        DragEnd(isOwn);
        if (moveEndCallBack != null) {
            // One-shot callback: it is cleared after running, so each registration fires for a
            // single drop only.
            moveEndCallBack();
            moveEndCallBack = null;
        } 
    }

    protected virtual void DragEnd(bool isFromUI = false)
    {
        canNotMove = false;
        isAutoAdjustPos = false;
        drag = false;
        if (isFromUI)
        {
            // Counts a block placed from the UI once; DestroyProcess subtracts it again when the
            // block is sent back.
            LevelLifeTime.Instance.levelCtrl.UsedCubeNum++;
            UPDLevel.instance.pnLevel.SetBlockCount();
        }
    }

    public void Enter(Collider2D other)
    {
        // Contact is ignored while the block is carried.
        if (drag) {
            return;
        }
        isPlayerEnter = true;
        // BlockDead is sent only on the first tread, while the block is still movable; PlayerEnter
        // then locks it.
        if (!canNotMove) {
            Utility.Singleton<Utility.EventManager>.Instance.DispatchEvent(EventID.BlockDead, this);
        }
        PlayerEnter();
        if (LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl && ((EditorLevelCtrl)LevelLifeTime.Instance.levelCtrl).finalTest) {
            Utility.Singleton<Utility.EventManager>.Instance.DispatchEvent(EventID.EditorBalance,
                ((EditorLevelCtrl)LevelLifeTime.Instance.levelCtrl).levelTip.GetRecord("踩方块",gameObject,false,true,false));
        }
    }

    protected virtual void ExitBlockLogic()
    {
        
    }

    public virtual void PlayerEnter()
    {
        cirrus.SetActive(true);
        if (!canNotMove) {
            // Also marks the block as trodden and locked, so later entries only show cirrus.
            gameObject.layer = 12;
            canNotMove = true;
            isTread = true;
        }
    }

    public virtual void PutDown()
    {
        putDownEffect.SetActive(false);
        putDownEffect.SetActive(true);
    }

    protected void UpdateCube()
    {
        UPDLevel.instance.canNotDragBlock = false;
        Cube cube = GetComponent<Cube>();
        // Dropping back onto the cell stored in lstPos skips placement and platform relinking.
        if (cube.lstPos.Equals(transform.position.IntV3To2())) {
            Debug.Log("原地拖放不做任何后续逻辑..");
            return;
        }
        if (!_destroy) {
            LevelLifeTime.Instance.levelCtrl.cubeCtrl.PlaceCube(transform);
        }
        LevelLifeTime.Instance.levelCtrl.plaControl.FindPlatformLink();
    }
    /// <summary>
    /// 设置方块渲染层级
    /// </summary>
    public virtual void SetRendererSortingLayer(int sortingOrder) 
    {
        foreach (var item in allRenderer) {
            item.sortingOrder = sortingOrder;
        }
    }

    public void SwitchFollowEffect(bool open) {
        followFx.SetActive(open);
    }

    public virtual void OnClick()
    {
    }

    protected virtual IEnumerator BlockShake(Transform tran)
    {
        // Needs a TweenPosition on tran, and moves it 0.1 units down over 0.1 seconds.
        TweenPosition tp = tran.GetComponent<TweenPosition>();
        tp.enabled = false;
        Vector3 localPos = tran.localPosition;
        tp.to = tran.localPosition + Vector3.down * 0.1f;
        tp.from = tran.localPosition;
        tp.duration = 0.1f;
        tp.style = UITweener.Style.Once;
        tp.ResetToBeginning();
        tp.PlayForward();
        EventDelegate ed = null;
        // On finishing, plays back up once and removes itself so the reverse does not loop.
        tp.AddOnFinished(ed = new EventDelegate(() => {
            tp.PlayReverse();
            tp.RemoveOnFinished(ed);
        }));
        // 0.2 seconds covers the down and up legs; the saved position is then restored exactly and
        // the tween disabled.
        yield return new WaitForSeconds(0.2f);
        tran.localPosition = localPos;
        tp.enabled = false;
    }

    public virtual void ResetInfo() {
        // Clears the shared snap flag and detaches a pending snap completion so a reset block does
        // not finish an old move.
        isAutoAdjustPos = false;
        if (tp != null && eventDele != null) {
            tp.RemoveOnFinished(eventDele);
            Debug.Log("删除移动事件."); 
        }
    }
    #region IColliderAble

    void IColliderAble.OnPlayerEnterCube()
    {
        Enter(null);
    }

    void IColliderAble.OnPlayerLeaveCube()
    {
        // Leaving is ignored during an in-place jump or a drag, and BlockLeave is sent only when a
        // matching enter was recorded.
        if (PathFinding.jumpInPlace) {
            return;
        }
        if (drag) {
            return;
        }
        if (isPlayerEnter) {
            isPlayerEnter = false;
            Utility.Singleton<Utility.EventManager>.Instance.DispatchEvent(EventID.BlockLeave, this);
            ExitBlockLogic();
        }
    }

    #endregion
}
