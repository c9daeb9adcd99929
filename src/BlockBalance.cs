/*
 * Balance-level block that locks in place once it is put down. Dragging it stops further block
 * drags, and releasing it after a real drag disables balance input. Finishing a drag records it as
 * the level's last changed block.
 */
using UnityEngine;
using Utility;

public class BlockBalance : BlockBase
{
    public SpriteRenderer block;
    private bool isFirstLeave = false;

    protected override void OnStart()
    {
        base.OnStart();
        //注册一个拖尾特效
        ObjectPoolManager.Instance.Acquire(Effect_Level_Balance.eff_balance_tuowei.ToString(), null,
            followFx.transform);
        ObjectPoolManager.Instance.Acquire(Effect_Level_Balance.eff_balance_tuowei_place.ToString(), null,
            putDownEffect.transform);
    }

    protected override void OnDragStart()
    {
        base.OnDragStart();
        // Set as soon as a drag begins, so only one block is moved per turn.
        UPDLevel.instance.canNotDragBlock = true;
    }

    public override void OnDragRealse()
    {
        base.OnDragRealse();
        // Only a drag that actually started disables balance input, so a plain tap leaves input
        // alone.
        if (startDrag)
        {
            LevelLifeTime.Instance.levelCtrl.BalanceCtrl.DisableInput();
        }
    }
    public override void PlayerEnter()
    {
        if (!canNotMove)
        {
            // A block the player can still move shakes, shows its cirrus object and plays the lock
            // sound.
            StartCoroutine(BlockShake(block.transform));
            cirrus.SetActive(true);
            AudioManager.Instance.PlayAudion(AudionClipName.LockBlock.ToString());
        }
        base.PlayerEnter();
    }

    protected override void DragEnd(bool isFromUI = false)
    {
        base.DragEnd(isFromUI);
        LevelLifeTime.Instance.levelCtrl.lastChangeBlock = this;
    }

    public override void PutDown()
    {
        base.PutDown();
        // Marks the block as unable to go back, then plays its settle tween forward.
        _cantBack = true;
        TweenPosition tp = block.GetComponent<TweenPosition>();
        tp.enabled = true;
        tp.PlayForward();
    }
}
