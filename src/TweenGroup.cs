using System;
using System.Collections.Generic;

/// <summary>
/// Calls back once, when every tween added to it has finished after Start.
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
        finishCount = 0;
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
