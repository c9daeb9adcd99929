using UnityEngine;
using Utility;

public class MoveFx : FXBehavior
{
    public AnimationCurve _curve;

    private Vector3 startPos;
    private Vector3 endPos;
    private Timer _timer;
    private float time;
    public uint hitCount = 60;

    /// <summary>
    /// Cancels any flight still in progress and rewinds progress so a reused instance starts from
    /// its start point.
    /// </summary>
    public override void ResetData()
    {
        if (_timer != null)
            TimerManager.Instance.RemoveTimer(_timer);
        time = 0;
    }

    public override void ActiveObj()
    {
        
    }

    public void PlayMoveToTargetPos(Vector3 Pos)
    {
        endPos = Pos;
        gameObject.SetActive(true);
        startPos = transform.position;
        // Fires hitCount ticks; each tick advances time by 1/hitCount, so with 60 ticks time
        // reaches about 1 on the last tick.
        _timer=new Timer(1,MoveToTarget,Timer.TimerType.Suspendable, hitCount);
        TimerManager.Instance.AddTimer(_timer);
    }

    private void MoveToTarget()
    {
        time += 1f/hitCount;
        Vector3 mid=Vector3.Lerp(startPos, endPos, time );
        // The curve adds an offset along (1,1,1) scaled by 3 to form an arc; the path lands
        // exactly on endPos only if the curve is 0 at 1.
        transform.position = mid+Vector3.one*_curve.Evaluate(time)*3;
        // Floating-point sums of 1/hitCount may fall just short of 1, so the flight ends on the
        // timer's last tick.
        if (_timer.isDone)
        {
            gameObject.SetActive(false);
            ObjectPoolManager.Instance.Recycle(this);
            TimerManager.Instance.RemoveTimer(_timer);
            // After reaching the exit, a pooled door effect is spawned at the landing point.
            ObjectPoolManager.Instance.Acquire(Effect_Level_Common.eff_Key_door.ToString(), prefab =>
            {
                StandFx fx = (StandFx) prefab;
                fx.PlayFx(endPos);
            });
        }
    }

    public override void DestroySelf()
    {
        TimerManager.Instance.RemoveTimer(_timer);
    }
}
