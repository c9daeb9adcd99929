using System;
using System.Collections.Generic;

/// <summary>
/// Calls back once, when every tween added to it has finished after Start. A tween on a hidden
/// object does not run, so it is not waited for.
/// </summary>
public class TweenGroup
{
    private List<UITweener> tweens = new List<UITweener>();
    private Action callBack;
    private int finishCount;

    public TweenGroup(Action callBack)
    {
        this.callBack = callBack;
    }

    public void AddTween(UITweener tween)
    {
        tweens.Add(tween);
    }

    public void Start()
    {
        tweens.RemoveAll(t => !t.gameObject.activeInHierarchy);
        finishCount = 0;
        if (tweens.Count == 0 && callBack != null)
        {
            callBack();
        }
        for (int i = 0; i < tweens.Count; i++)
        {
            UITweener tween = tweens[i];
            EventDelegate ed = null;
            // Each handler removes itself, so a tween played again later does not count twice.
            ed = tween.AddOnFinished(() =>
            {
                tween.RemoveOnFinished(ed);
                finishCount++;
                if (finishCount == tweens.Count && callBack != null)
                {
                    callBack();
                }
            });
        }
    }
}
