/*
 * Counts down in Update from the seconds given to BeginCountdown, showing the rounded-up
 * remainder. At zero it stops and fires EventID.CountZero once.
 */
using UnityEngine;
using Utility;

/// <summary>
/// 玩家上传码的倒计时：countdown 显示剩余秒数，到零时派发 EventID.CountZero。
/// </summary>
public class PlayerCodeCountdown : MonoBehaviour
{
    public UILabel countdown;
    public UILabel countdownDesc;

    private float remainingTime;
    private bool isCounting;

    public void BeginCountdown(int seconds)
    {
        remainingTime = seconds;
        isCounting = true;
        countdown.text = seconds.ToString();
    }

    private void Update()
    {
        if (!isCounting)
        {
            return;
        }
        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0)
        {
            isCounting = false;
            countdown.text = "0";
            Singleton<EventManager>.Instance.DispatchEvent(EventID.CountZero);
            return;
        }
        // CeilToInt shows 2.3 seconds left as 3, so 0 appears only when the count has ended.
        countdown.text = Mathf.CeilToInt(remainingTime).ToString();
    }
}
