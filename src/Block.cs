/*
 * Standard block that attaches pooled trail and placement effects to its effect anchors at start.
 * When the player enters, it shakes and, unless it is locked, dispatches BlockStepOn with itself
 * as the argument.
 */
using UnityEngine;
using Utility;

public class Block : BlockBase
{
    public GameObject block;
    protected override void OnStart()
    {
        base.OnStart();
        //注册一个拖尾特效
        ObjectPoolManager.Instance.Acquire(Effect_Level_Normal.eff_normal_tuowei.ToString(), null,
            followFx.transform);
        ObjectPoolManager.Instance.Acquire(Effect_Level_Normal.eff_normal_tuowei_place.ToString(), null,
            putDownEffect.transform);
    }
    public override void PutDown()
    {
        base.PutDown();
    }

    public void PlayStand()
    {
        TweenPosition tp = block.transform.GetComponent<TweenPosition>();
        // Shakes only if the inner block's position tween is enabled.
        if (!tp.enabled) return;
        StartCoroutine( BlockShake(block.transform));
    }

    public override void PlayerEnter()
    {
        PlayStand();

        if (!canNotMove)
        {
            EventManager.Instance.DispatchEvent(EventID.BlockStepOn,new object[]{this});
        }
        base.PlayerEnter();
    }
}
