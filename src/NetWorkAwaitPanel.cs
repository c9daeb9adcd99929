/*
 * Reference-counted waiting overlay. Each ShowAwait blocks input through colliderObj, pauses
 * return-key handling and shows renderObj after 0.1 seconds. CloasAwait undoes all of this only
 * when the count drops to zero, so calls should be paired.
 */
using UnityEngine;
using Utility;

public class NetWorkAwaitPanel : MonoBehaviour
{
    public int count;
    public GameObject colliderObj;
    public GameObject renderObj;

    private Timer timer;
    private float maxShowTime = 60;
    
    public void ShowAwait()
    {
        count++;
        // Drops any pending show timer so only one delay timer exists at a time.
        TimerManager.Instance.RemoveTimer(timer); 
        colliderObj.SetActive(true);
        AndroidReturnKeyCtrl.Instance.isPause = true;
        timer = TimerManager.Instance.AddTimer(0.1f, () =>
        {
            // If the wait is closed within 0.1 seconds, count is already 0 and the spinner never
            // appears.
            if (count > 0)
            {
                renderObj.SetActive(true);
            }
        }, Timer.TimerType.Suspendable, 1);
    }

    public void CloasAwait()
    {
        count--;
        if (count <= 0)
        {
            AndroidReturnKeyCtrl.Instance.isPause = false;
            colliderObj.SetActive(false);
            TimerManager.Instance.RemoveTimer(timer);
            // Clamps the count so extra close calls cannot push it negative.
            count = 0;
            renderObj.SetActive(false);
        }
    }
}
