/*
 * Moves the player along a precomputed list of points, one step at a time. InitPathInfo stores the
 * path and resets the index. PathMove then calls MoveToNext for the current point, which checks
 * with a downward raycast that the point still has ground. It picks a walk or a jump by comparing
 * the two positions under the current gravity, then starts a tween or curve jump whose completion
 * calls OnMoveEnd, and OnMoveEnd re-enters PathMove. Points with no move are skipped, and a failed
 * ground check stops the run through ForceDonePathing. OnFinish idles the player, plays an end
 * animation for the last move type and schedules a one-second occupancy check.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Tween = DG.Tweening.Tween;
using Utility;
using Action = System.Action;

[System.Serializable]
public class PathControl {

    public Timer timer;
    public bool isPathing;
    public CharacterControl cc;

    //寻路绝对点的集合
    [SerializeField]public List<Vector2> optimalPath;
    public static Vector2 end;
    public static Vector2 start;

    public PathControl(CharacterControl cc) {
        this.cc = cc;
    }

    private float defJumPow = 1;
    //过渡起跳点集合
    private List<PathPointInfo> cachePpi = new List<PathPointInfo>();
    //当前移动段的下个目标点
    private Vector2 nextPoint;
    /// <summary>
    /// Index of the next point in optimalPath. PathMove advances it once a move starts or a point
    /// is skipped.
    /// </summary>
    private int idx = 0;
    private Vector2 drawLine1;
    private Vector2 drawLine2;
    private Platform curPla;
    private Platform tarPla;
    /// <summary>
    /// Platform at the last landing, so PathMove can tell when the player reaches a new one.
    /// </summary>
    private Platform lastPlt;
    private UnityEngine.RaycastHit2D hitNextPoint;
    public string lstAnimName;
    public GlobalConfig.PlayerBehaviour lstBehaviour;
    private GlobalConfig.MoveType lstMoveType;
    private GlobalConfig.MoveType mt;

    public bool isForceDone = false;
    //跳跃辅助
    JumpAssistant jumpAss = new JumpAssistant();

    public void ResetInfo() {
        ForceDonePathing();
    }

    //由岔口集合改为寻路后的绝对点集合
    public void InitPathInfo(List<Vector2> optimalPath) {
        // Must run before PathMove. It also clears isForceDone, so a previous stop does not block
        // skipping of points.
        idx = 0;
        isPathing = true;
        isForceDone = false;
        lastPlt = cc.GetMyCurPla();
        this.optimalPath = optimalPath;
    }

    /// <summary>
    /// Pauses every DOTween tween targeting the player transform as well as any curve jump.
    /// PlayMove resumes both, and it restarts the step sound only while a run is pathing.
    /// </summary>
    public void PauseMove() {
        Utility.SingletonMonoBehaviour<AudioManager>.Instance.StopAudion(AudionClipName.Step_1.ToString());
        DOTween.Pause(cc.playerTrans);
        jumpAss.Pause();
    }
    public void PlayMove() {
        if (isPathing && cc.playerBehaviour == GlobalConfig.PlayerBehaviour.Run) {
            Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Step_1.ToString(),true);
        }
        DOTween.Play(cc.playerTrans);
        jumpAss.Play();
    }
    public void PlayMove(bool recoverLstAnim)
    {
        // Restores the animation recorded when the current move began.
        if (recoverLstAnim) {
            cc.animator.Play(lstAnimName);
        }
        PlayMove();
    }

    public void StopJumpAss() {
        jumpAss.Stop();
    }

    //递归运动函数
    public void PathMove() {
        // A changed, non-null current platform means the player has landed somewhere new. Land
        // feedback plays, EnterPlatform receives cc.myPla and the previous platform, and lastPlt
        // is updated.
        if (lastPlt!=cc.GetMyCurPla() && cc.GetMyCurPla() != null) {
            Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Land_2.ToString());
            cc.PlayLandEffect();
            cc.playerBehaviour = GlobalConfig.PlayerBehaviour.Ground;
            cc.onceGround = true;
            lstMoveType = mt;
            Singleton<EventManager>.Instance.DispatchEvent(EventID.EnterPlatform, cc.myPla, lastPlt);
            lastPlt = cc.GetMyCurPla();
        }
        if (idx < optimalPath.Count ) {
            // When a move starts, the player faces the target and idx advances, so the move's
            // completion handler continues with the following point. When no move starts and the
            // run was not forced to stop, the point is skipped and the next one is tried at once.
            if (MoveToNext(optimalPath[idx])) {
                var relativeLoc = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetRelativeLoc(cc.PlayerPos,optimalPath[idx]);
                cc.SetOrientation((int)relativeLoc.IntV2().x,(int)relativeLoc.IntV2().y);
                idx++;
            }else if(!isForceDone) {
                idx++;
                PathMove();
            }
            
        } else {
            OnFinish();
        }
    }
    
    void OnFinish() {
        UPDLevel.instance.canNotDragBlock = false;
        isPathing = false;
        cc.playerBehaviour = GlobalConfig.PlayerBehaviour.Idle;
        
        Utility.SingletonMonoBehaviour<AudioManager>.Instance.StopAudion(AudionClipName.Step_1.ToString());
        if (cc.animator == null) {
            Debug.LogWarning("animator==null");
        }else if (mt == GlobalConfig.MoveType.Line) {
            cc.animator.Play("Stand");
        }else if (mt == GlobalConfig.MoveType.JumpDown) {
            cc.animator.Play("JumpDownDone");
        }else if (mt == GlobalConfig.MoveType.JumpUp) {
            cc.animator.Play("JumpUpDone");
        }
        
        // Any pending check is removed first, so only one timer tracks the end position. After one
        // second, if the run was not forced to stop and a cube now occupies the captured position,
        // the passless notice is shown.
        Utility.Singleton<TimerManager>.Instance.RemoveTimer(timer);
        var playerPos = cc.NormalizingPlayerPos;
        timer = Utility.Singleton<TimerManager>.Instance.AddTimer(1.0f, () => {
            if (!isForceDone) {
                LevelCtrl lvl = LevelLifeTime.Instance.levelCtrl;
                if (lvl.gridInfo.IsCubeOccupy(playerPos)) {
                    UPDLevel.instance.ShowPassless();
                }
                timer = null;
            }
            
        }, Timer.TimerType.Suspendable, 1u);
        Utility.Singleton<Utility.EventManager>.Instance.DispatchEvent(EventID.FinishPathFinding,lastPlt);
    }

    public bool CheckIsReach() {
        // An in-place jump skips the ground check.
        if (PathFinding.jumpInPlace) {
            return true;
        }

        cc.SetRealtimeCube();
        var  downDir = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.DownDir;

        // Casts one unit from the target along the gravity's down direction. Either no hit, or
        // HasOther reporting something between the player cell and the target, stops the whole
        // run.
        hitNextPoint = Physics2D.Raycast(nextPoint, downDir, 1, 12288);

        if ((hitNextPoint.collider == null || cc.pathFinding.HasOther(cc.NormalizingPlayerPos, nextPoint))) {
            ForceDonePathing();
            return false;
        }

        return true;
    }

    public void ForceDonePathing() {
        // The flag is set before OnFinish, so the delayed check and PathMove's skip branch both
        // see the stop. Killing the tweens without completing them means OnMoveEnd does not fire.
        isForceDone = true;
        DOTween.Kill(cc.playerTrans,false);
        jumpAss.Stop();
        OnFinish();
    }

    bool MoveToNext(Vector2 next) {
        
        //检测是否抵达寻路点
        nextPoint = next;
        
        if (!CheckIsReach()) {
            return false;
        }
        
        var curPos = cc.PlayerPos;

        //获得移动类型
        mt = GlobalConfig.MoveType.Line;
        // A target within 0.01 of the player counts as already reached; returning false makes
        // PathMove skip it.
        if (Vector2.Distance(curPos,next) > 0.01f) {
            mt = GetMoveType(curPos, next);
        }else {
            return false;
        }

        if (PathFinding.jumpInPlace) {
            tarPla = cc.myPla;
        }else {
            // hitNextPoint was set by CheckIsReach above; the target platform is the owner of the
            // cube it hit.
            Cube cube = hitNextPoint.transform.GetComponent<Cube>();
            tarPla = cube.onwerPlatform;
        }


        Tween twe = null;
        //根据类型来调整玩家的状态、位置、旋转

        //平移
        if (mt == GlobalConfig.MoveType.Line) {
            //说明是物质跳跃
            if (!tarPla.Equals(cc.myPla) ) {
                // A level move onto a different platform is treated as a jump up, so the JumpUp
                // branch below starts the curve.
                mt = GlobalConfig.MoveType.JumpUp;
                Utility.SingletonMonoBehaviour<AudioManager>.Instance.StopAudion(AudionClipName.Step_1.ToString());
                Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Jump_2.ToString());
                cc.playerBehaviour = GlobalConfig.PlayerBehaviour.JumpUp;
                cc.animator.Play("ReadJumpUp");
                lstAnimName = "ReadJumpUp";
                lstBehaviour = GlobalConfig.PlayerBehaviour.JumpUp;
            }
            else {
                // Speed-based linear walk, so duration is distance over moveSpeed: 2 units at
                // speed 4 take 0.5 seconds.
                twe = cc.playerTrans.DOMove(next, cc.moveSpeed).SetSpeedBased().SetEase(Ease.Linear);
                Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Step_1.ToString(),true);
                cc.playerBehaviour = GlobalConfig.PlayerBehaviour.Run;
                cc.animator.Play("Run");
                lstAnimName = "Run";
                lstBehaviour = GlobalConfig.PlayerBehaviour.Run;
            }
        }

        if (mt == GlobalConfig.MoveType.JumpDown) {
            if (PathFinding.jumpInPlace) {
                // In-place jumps tween straight to the point at 1.3 times walking speed. Other
                // jumps follow a curve from CalAss, and jumpAss calls OnMoveEnd itself when the
                // curve ends.
                twe = cc.playerTrans.DOMove(next, cc.moveSpeed*1.3f).SetSpeedBased().SetEase(Ease.InQuad);
            }
            else {
                var curvePoints = LevelLifeTime.Instance.levelCtrl.characterControl.pathFinding.CalAss
                    .GetNextPointCurve(next);

                jumpAss.DoJump(curvePoints, cc.playerTrans,mt,OnMoveEnd);
            }
            cc.playerBehaviour = GlobalConfig.PlayerBehaviour.JumpDown;
            cc.animator.Play("ReadJumpDown");
            lstAnimName = "ReadJumpDown";
            Utility.SingletonMonoBehaviour<AudioManager>.Instance.StopAudion(AudionClipName.Step_1.ToString());
            Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Jump_2.ToString());
            lstBehaviour = GlobalConfig.PlayerBehaviour.JumpDown;
        }
        else if (mt == GlobalConfig.MoveType.JumpUp) {
            if (PathFinding.jumpInPlace) {
                twe = cc.playerTrans.DOMove(next, cc.moveSpeed*1.3f).SetSpeedBased().SetEase(Ease.OutQuad);
            }
            else {
                var curvePoints = LevelLifeTime.Instance.levelCtrl.characterControl.pathFinding.CalAss
                    .GetNextPointCurve(next);
                jumpAss.DoJump(curvePoints, cc.playerTrans, mt, OnMoveEnd);
            }
            
            Utility.SingletonMonoBehaviour<AudioManager>.Instance.StopAudion(AudionClipName.Step_1.ToString());
            Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Jump_2.ToString());
            cc.playerBehaviour = GlobalConfig.PlayerBehaviour.JumpUp;
            cc.animator.Play("ReadJumpUp");
            lstAnimName = "ReadJumpUp";
            lstBehaviour = GlobalConfig.PlayerBehaviour.JumpUp;
        }

        // Only straight tweens need this hook, because curve jumps were given OnMoveEnd directly.
        if (twe != null) {
            twe.OnComplete(OnMoveEnd);
        }

        return true;
    }

   

    float CalMoveTime(float dis) {
        // Distance over speed: for example, 3 units at 6 per second gives 0.5.
        return dis / cc.moveSpeed;
    }

    void OnMoveEnd() {

        // Fills in a missing standing cube from PathingAss before the path continues.
        if (idx <= optimalPath.Count && cc.standingCube == null) {
            cc.standingCube = Singleton<PathingAss>.Instance.GetStandingCube();
        }

        PathMove();
    }

    GlobalConfig.MoveType GetMoveType(Vector2 cur, Vector2 next) {
        // Also stores the result in mt, which OnFinish uses to choose the end animation.
        mt = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetMoveType(cur, next);
        return mt;
    }

}
