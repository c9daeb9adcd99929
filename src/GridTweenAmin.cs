/*
 * Activates this object and restarts each assigned tween from its start, so a second StartPaly
 * replays the tweens instead of resuming them.
 */
using UnityEngine;
/// <summary>
/// 修改动画_动画播放
/// </summary>
public class GridTweenAmin : GridAminBasic {
    public UITweener[] tweenes;
    public override void StartPaly()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < tweenes.Length; i++)
        {
            tweenes[i].ResetToBeginning();
            tweenes[i].PlayForward();
        }
    }
}
