/*
 * Drives the tutorial's pointing finger in two modes. FingerClick places it at a point or keeps it
 * on a moving world transform each render frame. FingerMove loops a drag gesture: a press
 * animation, a one-second slide from start to end, then a release animation, and then it starts
 * again. GuideFinger is the pooled MonoBehaviour that holds one of each, and it stops both loops
 * when it is destroyed or returned to the pool.
 */
using UnityEngine;
using Utility;

public class FingerClick
{

    private Transform target;
    private Transform clickTarget;
    public FingerClick(Transform tran)
    {
        target = tran;
    }
    public void MoveToPos(Vector3 pos)
    {
        target.position = pos;
    }
    /// <summary>
    /// Registers a render-frame callback that keeps the finger on the target, converted to UI world
    /// space. StopClick must be called to unregister it.
    /// </summary>
    public void MoveToPos(Transform tran)
    {
        Singleton<StaticUpdater>.Instance.AddRenderUpdateCallBack(RenderUpdate);
        clickTarget = tran;
        MoveToPos(UIManager.Instance.WorldToUIWorld(clickTarget.position));
    }
    public void StopClick()
    {
        Singleton<StaticUpdater>.Instance.RemoveRenderUpdateCallBack(RenderUpdate);
        clickTarget = null;
    }
    void RenderUpdate()
    {
        if (clickTarget != null)
        {
            MoveToPos(UIManager.Instance.WorldToUIWorld(clickTarget.position));
        }
    }
}

public class FingerMove
{
    public AnimationCurve yOff = null;
    private EventDelegate moveEvent;
    float speed = 3f;
    public FingerMove(Transform tran, Animator anim)
    {
        target = tran;
        this.anim = anim;
    }

    private Transform target;
    private float currTime;
    private Vector3 startPos;
    private Vector3 endPos;
    Transform startTra;
    Transform endTra;
    bool isStartNotMove;
    public void MoveTargetTransform(Transform startTra, Transform endTra, bool startNotMove = false)
    {
        currTime = 0;
        this.startTra = startTra;
        this.endTra = endTra;
        this.isStartNotMove = startNotMove;
        Singleton<StaticUpdater>.Instance.RemoveRenderUpdateCallBack(RenderUpdate);
        Singleton<StaticUpdater>.Instance.AddRenderUpdateCallBack(RenderUpdate);
        isLocal = false;
        UpdatePos();
    }
    bool isLocal = false;
    public void MoveTargetTransform(Vector3 startPos, Vector3 endPos)
    {
        currTime = 0;
        this.startTra = null;
        this.endTra = null;
        this.startPos = startPos;
        this.endPos = endPos;
        // Plain vectors are applied as localPosition, so they must be in the finger's parent
        // space.
        isLocal = true;

        Singleton<StaticUpdater>.Instance.RemoveRenderUpdateCallBack(RenderUpdate);
        Singleton<StaticUpdater>.Instance.AddRenderUpdateCallBack(RenderUpdate);

        UpdatePos();
    }

    /// <summary>
    /// Recomputes the endpoints, puts the finger back at the start and restarts the press animation
    /// in state 0. RenderUpdate calls this again at the end of every cycle.
    /// </summary>
    public void UpdatePos()
    {
        if (startTra != null)
        {
            // With startNotMove set, the start transform's world position is used as is, without
            // converting it from world to UI space.
            if (!isStartNotMove)
            {
                startPos = UIManager.Instance.WorldToUIWorld(startTra.position);
            }
            else
            {
                startPos = startTra.position;
            }
        }
        if (endTra != null)
        {
            endPos = UIManager.Instance.WorldToUIWorld(endTra.position);
        }

        MoveToPos(startPos);
        moveState = 0;
        PlayAnim("tuodong1");
    }

    void MoveToPos(Vector3 pos)
    {
        if (isLocal)
        {
            target.localPosition = pos;
        }
        else
        {
            target.position = pos;
        }
    }

    Animator anim;
    /// <summary>
    /// 0 开始动画，1执行移动 ，2执行结束动画
    /// </summary>
    int moveState = 0;

    /// <summary>
    /// Going through "buffer" first makes the target state restart from its beginning even if it
    /// was already playing. The small Update applies the change at once, so the next normalizedTime
    /// check reads the new state.
    /// </summary>
    void PlayAnim(string animName)
    {
        anim.Play("buffer");
        anim.Update(1);
        anim.Play(animName);
        anim.Update(0.01f);
    }

    void RenderUpdate()
    {
        // Nothing advances while the finger is inactive, so the state machine resumes where it
        // stopped.
        if (!anim.gameObject.activeInHierarchy)
            return;
        switch (moveState)
        {
            case 0:
                // Waits until the press animation is more than 90% done before starting the slide.
                if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                {
                    moveState = 1;
                }
                break;
            case 1:
                // currTime is used directly as the lerp factor, so each slide takes one second.
                // For example, after 0.5 s the finger is halfway, plus yOff evaluated at 0.5 if a
                // curve is set.
                currTime += Time.deltaTime;
                Vector3 pos = Vector3.Lerp(startPos, endPos, currTime);
                if (yOff != null)
                {
                    pos = pos + Vector3.up * yOff.Evaluate(currTime);
                }
                MoveToPos(pos);
                if (currTime >= 1)
                {
                    moveState = 2;
                    currTime = 0;
                    PlayAnim("tuodong2");
                }
                break;
            case 2:
                // When the release animation is nearly done, UpdatePos starts another cycle. The
                // gesture keeps repeating until StopMove is called.
                if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                {
                    UpdatePos();
                }
                break;
        }
    }

    public void StopMove()
    {
        if (moveEvent != null)
        {
            moveEvent.Clear();
            moveEvent = null;
        }
        // The curve is dropped on stop, so any arc has to be assigned again before the next move.
        yOff = null;
        Singleton<StaticUpdater>.Instance.RemoveRenderUpdateCallBack(RenderUpdate);
    }
}


public class GuideFinger : MonoBehaviour, IPoolObject
{
    public FingerMove fingerMove;
    public Animator anim;
    public enum FingerType
    {
        Click,
        Move
    }
    private FingerClick fingerClick;
    /// <summary>
    /// Both helpers are built here from this transform and anim, so anim must already be assigned
    /// before Awake runs.
    /// </summary>
    void Awake()
    {
        fingerMove = new FingerMove(transform, anim);
        fingerClick = new FingerClick(transform);
    }

    public void MoveTargetTransform(Transform startTra, Transform endTra, bool startNotMove = false)
    {
        fingerMove.MoveTargetTransform(startTra, endTra, startNotMove);
    }
    public void MoveTargetTransform(Vector3 startPos, Vector3 endPos)
    {
        fingerMove.MoveTargetTransform(startPos, endPos);
    }

    public void StopMove()
    {
        fingerMove.StopMove();
    }

    public void MoveToPos(Vector3 pos)
    {
        // Switches to the tap animation before placing the finger. A running drag loop is not
        // stopped here.
        anim.Play("dianJi");
        fingerClick.MoveToPos(pos);
    }
    public void MoveToPos(Transform tran)
    {
        anim.Play("dianJi");
        fingerClick.MoveToPos(tran);
    }
    public void StopClick()
    {
        fingerClick.StopClick();
    }
    public void OnDestroy()
    {
        StopClick();
        StopMove();
    }

    public string poolObjName
    {
        get;
        set;
    }

    public bool isUse
    {
        get;
        set;
    }

    public int PrefabHash
    {
        get;
        set;
    }

    public Transform myTran
    {
        get
        {
            return transform;
        }

        // The setter ignores its value, and myTran always returns this transform.
        set
        {

        }
    }
    public void ResetData()
    {

    }

    public void ActiveObj()
    {

    }

    /// <summary>
    /// Called when the finger goes back to the pool. It unregisters both render callbacks so an
    /// idle finger is not moved.
    /// </summary>
    public void DormancyObj()
    {
        StopClick();
        StopMove();
    }

    public void DestroyObj()
    {
    }
}
