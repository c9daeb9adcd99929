using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Utility;

/// <summary>
/// The player of a level (the root of the player skin prefab). A tap on a cube, or on the cell
/// above it, sends the player there along the path that PathFinding computes and PathControl walks;
/// a cube that goes from under the player lets it fall along the current gravity. It keeps which
/// cube it stands on and tells the cube (IColliderAble) and the level (StandingCubeAlter) when that
/// changes.
/// </summary>
public class CharacterControl : PlayerConfigurable, IController
{
    public Animator animator;
    /// <summary> Cells per second when walking; jumps go 1.3 times as fast. </summary>
    public float moveSpeed = 4f;
    /// <summary> How many cells across the player jumps. </summary>
    public float powerX = 1f;
    /// <summary> How many cells up the player jumps. </summary>
    public float powerY = 1f;
    /// <summary> Speed over a jump's height, from take-off (0) to the top (1). </summary>
    public AnimationCurve curve = AnimationCurve.Linear(0f, 1f, 1f, 0.6f);
    /// <summary> Cells per second when falling. </summary>
    public float fallSpeed = 8f;

    /// <summary> Taps are ignored (before play, while a cube is dragged, at the gate). </summary>
    public bool canNotMove;
    public GlobalConfig.PlayerBehaviour playerBehaviour;
    public bool onceGround;

    public PathControl pathControl;
    public PathFinding pathFinding;

    /// <summary> The platform the player stands on. </summary>
    public Platform myPla;
    /// <summary> The platform of the tapped cube. </summary>
    public Platform to;
    /// <summary> The tapped cube and the point above it the player goes to. </summary>
    public Cube myHitCube;
    public Vector2 endPos;
    public Cube standingCube;
    public Cube lstStandingCube;

    bool isOnline;
    bool isFalling;
    Vector2 lstCell;
    Collider2D playerCol;

    public Collider2D PlayerCol
    {
        get
        {
            if (playerCol == null)
            {
                playerCol = GetComponent<Collider2D>();
            }
            return playerCol;
        }
    }

    public Transform playerTrans
    {
        get { return Trans; }
    }

    public Vector2 PlayerPos
    {
        get { return playerTrans.position; }
    }

    /// <summary> The centre of the grid cell the player is in. </summary>
    public Vector2 NormalizingPlayerPos
    {
        get { return playerTrans.position.IntV3To2(); }
    }

    void Awake()
    {
        pathControl = new PathControl(this);
        pathFinding = new PathFinding(this);
    }

    public void OnLine()
    {
        isOnline = true;
        canNotMove = true;
        playerBehaviour = GlobalConfig.PlayerBehaviour.Idle;
        lstCell = NormalizingPlayerPos;
        ReCheckStandingCube();
        animator.Play("Stand");
    }

    public void OffLine()
    {
        isOnline = false;
        pathControl.StopJumpAss();
        DOTween.Kill(playerTrans);
        Singleton<TimerManager>.Instance.RemoveTimer(pathControl.timer);
        Destroy(gameObject);
    }

    /// <summary> Back to the start cell of the map, standing, for a replay. </summary>
    public void Reset()
    {
        DOTween.Kill(playerTrans);
        pathControl.StopJumpAss();
        pathControl.isPathing = false;
        isFalling = false;
        // Back in play, also after a fall out of the map.
        isOnline = true;
        playerTrans.parent = null;
        playerTrans.position = baseData.position;
        playerTrans.rotation = Quaternion.identity;
        playerTrans.localScale = Vector3.one;
        SetVisible(true);
        playerBehaviour = GlobalConfig.PlayerBehaviour.Idle;
        animator.Play("Stand");
        animator.speed = 1;
        canNotMove = true;
        standingCube = null;
        lstCell = NormalizingPlayerPos;
    }

    void Update()
    {
        if (!isOnline || LevelLifeTime.Instance == null)
        {
            return;
        }
        // The world turns or tilts under the player: it moves with it, neither walking nor falling.
        LevelCtrl levelCtrl = LevelLifeTime.Instance.levelCtrl;
        if (levelCtrl.gravityConvter.isRotating || (levelCtrl.BalanceCtrl != null && levelCtrl.BalanceCtrl.balancing))
        {
            return;
        }
        if (isFalling)
        {
            Fall();
            return;
        }
        if (!pathControl.isPathing || playerBehaviour == GlobalConfig.PlayerBehaviour.Run)
        {
            Vector2 cell = NormalizingPlayerPos;
            if (!cell.Equals(lstCell))
            {
                lstCell = cell;
                SetRealtimeCube();
            }
        }
        if (!pathControl.isPathing && !levelCtrl.levelComplete)
        {
            CheckFall();
        }
        if (Input.GetMouseButtonUp(0) && !canNotMove && !LevelLifeTime.Instance.pauseGame && !pathControl.isPathing && UICamera.hoveredObject == null)
        {
            OnTap(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
    }

    /// <summary>
    /// A tap on the gravity or other block the player stands on works that block; a tap elsewhere
    /// sends the player to the tapped cube.
    /// </summary>
    void OnTap(Vector2 worldPos)
    {
        LevelCtrl levelCtrl = LevelLifeTime.Instance.levelCtrl;
        Vector2 cell = worldPos.IntV2();
        Cube cube = levelCtrl.gridInfo.GetGridInfo(cell) as Cube;
        if (cube == null)
        {
            cube = levelCtrl.gridInfo.GetGridInfo(levelCtrl.gravityConvter.CurGravityState.GetBelowGridPos(cell)) as Cube;
        }
        if (cube == null || cube.onwerPlatform == null)
        {
            CanNotReach(cell);
            return;
        }
        BlockBase block = cube.GetComponent<BlockBase>();
        if (block != null && cube == standingCube)
        {
            block.OnClick();
            return;
        }
        myHitCube = cube;
        endPos = cube.JumpPos;
        if (GetMyCurPla() == null)
        {
            return;
        }
        if (cube.onwerPlatform == myPla)
        {
            pathControl.InitPathInfo(new List<Vector2> { endPos });
            pathControl.PathMove();
        }
        else if (!pathFinding.Finding())
        {
            return;
        }
        // A path that ended at once (a tap on the player's own cell) has freed the drag already.
        UPDLevel.instance.canNotDragBlock = pathControl.isPathing;
        PlayEffect(Effect_Level_Common.eff_Common_Click_Effective, endPos);
    }

    /// <summary> The platform of the cube under the player, or null in the air. </summary>
    public Platform GetMyCurPla()
    {
        Cube cube = Singleton<PathingAss>.Instance.GetStandingCube();
        myPla = cube != null ? cube.onwerPlatform : null;
        return myPla;
    }

    /// <summary> Looks again which cube the player stands on, e.g. when the level starts. </summary>
    public void ReCheckStandingCube()
    {
        lstCell = NormalizingPlayerPos;
        SetRealtimeCube();
        GetMyCurPla();
    }

    /// <summary>
    /// The cube under the player now: the one left hears OnPlayerLeaveCube, the new one
    /// OnPlayerEnterCube, and StandingCubeAlter goes out with the new cube.
    /// </summary>
    public void SetRealtimeCube()
    {
        Cube cube = Singleton<PathingAss>.Instance.GetStandingCube();
        if (cube == standingCube)
        {
            return;
        }
        if (standingCube != null)
        {
            lstStandingCube = standingCube;
            IColliderAble left = standingCube.GetComponent<IColliderAble>();
            standingCube = null;
            if (left != null)
            {
                left.OnPlayerLeaveCube();
            }
        }
        standingCube = cube;
        if (cube == null)
        {
            return;
        }
        IColliderAble entered = cube.GetComponent<IColliderAble>();
        if (entered != null)
        {
            entered.OnPlayerEnterCube();
        }
        Singleton<EventManager>.Instance.DispatchEvent(EventID.StandingCubeAlter, cube);
    }

    /// <summary> With no cube under it the player falls one cell after the other. </summary>
    void CheckFall()
    {
        LevelCtrl levelCtrl = LevelLifeTime.Instance.levelCtrl;
        Vector2 below = levelCtrl.gravityConvter.CurGravityState.GetBelowGridPos(NormalizingPlayerPos);
        if (levelCtrl.gridInfo.IsCubeOccupy(below))
        {
            return;
        }
        isFalling = true;
        canNotMove = true;
        playerBehaviour = GlobalConfig.PlayerBehaviour.JumpDown;
        animator.Play("JumpDownLoop");
    }

    void Fall()
    {
        LevelCtrl levelCtrl = LevelLifeTime.Instance.levelCtrl;
        GravityState state = levelCtrl.gravityConvter.CurGravityState;
        Vector2 target = state.GetBelowGridPos(NormalizingPlayerPos);
        Vector2 pos = PlayerPos;
        float step = fallSpeed * Time.deltaTime;
        pos = Vector2.Distance(pos, target) <= step ? target : pos + (target - pos).normalized * step;
        playerTrans.position = pos;
        if (!pos.Equally(pos.IntV2()))
        {
            return;
        }
        // Out of the map: nothing can catch the player any more.
        if (pos.x < -1 || pos.y < -1 || pos.x > levelCtrl.LevelData.Line || pos.y > levelCtrl.LevelData.Row)
        {
            isFalling = false;
            isOnline = false;
            UPDLevel.instance.ShowPassless();
            return;
        }
        if (levelCtrl.gridInfo.IsCubeOccupy(state.GetBelowGridPos(NormalizingPlayerPos)))
        {
            isFalling = false;
            canNotMove = false;
            playerBehaviour = GlobalConfig.PlayerBehaviour.Ground;
            animator.Play("JumpDownDone");
            PlayLandEffect();
            lstCell = NormalizingPlayerPos;
            SetRealtimeCube();
            GetMyCurPla();
        }
    }

    /// <summary> Faces the way from cur to next, both read along the platform. </summary>
    public void SetOrientation(int cur, int next)
    {
        if (cur == next)
        {
            return;
        }
        Vector3 angles = playerTrans.localEulerAngles;
        angles.y = next > cur ? 0 : 180;
        playerTrans.localEulerAngles = angles;
    }

    public void CanNotReach(Vector2 pos)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        PlayEffect(Effect_Level_Common.eff_Common_Click_invalid, pos);
    }

    public void PlayLandEffect()
    {
        PlayEffect(Effect_Level_Common.eff_Cloud, PlayerPos);
    }

    void PlayEffect(Effect_Level_Common effect, Vector2 pos)
    {
        Singleton<ObjectPoolManager>.Instance.Acquire(effect.ToString(), fx =>
        {
            fx.myTran.position = pos;
        });
    }

    public void PauseMove()
    {
        pathControl.PauseMove();
    }

    public void RecoverMove(bool recoverLstAnim)
    {
        pathControl.PlayMove(recoverLstAnim);
    }

    /// <summary> The player disappears into the gate half a second after this. </summary>
    public void DoEndInvisible()
    {
        StartCoroutine(EndInvisible());
    }

    IEnumerator EndInvisible()
    {
        yield return new WaitForSeconds(0.5f);
        SetVisible(false);
    }

    void SetVisible(bool visible)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = visible;
        }
    }
}
