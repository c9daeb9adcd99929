/*
 * Activates this object through the shared timer manager: StartPaly passes delay and Show to it
 * and keeps the returned timer, so Show can remove that timer through Stop before activating.
 */
using Utility;
using UnityEngine;

/// <summary>
/// 修改动画_打开内容器
/// </summary>
public class GridShowAmin : GridAminBasic{
    public float delay;

    Timer timer = null;
    public override void StartPaly()
    {
        timer = Singleton<TimerManager>.Instance.AddTimer(delay, Show, Timer.TimerType.Suspendable, 1);
    }
    private void Show()
    {
        Stop();
        gameObject.SetActive(true);
    }

    public override void Stop()
    {
        Singleton<TimerManager>.Instance.RemoveTimer(timer);
    }
}
