/*
 * Each frame, writes the time left on _timer, formatted by TimerManager, into lbl.
 */
using UnityEngine;
using Utility;

public class ReplyTime : MonoBehaviour
{
    public Timer _timer;
    public UILabel lbl;

    private void Update()
    {
        lbl.text = $"{TimerManager.Instance.GetLeftTimeString(_timer.LeftTime)}";
    }
}
