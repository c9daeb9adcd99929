/*
 * Sleeping block that starts frozen and locked. The first tread wakes it: the frozen effect is
 * hidden, a burst plays and the sprite grows to full size. It stays locked until the player
 * leaves. A tread in the woken state locks it for good, counts it as a used cube and marks when
 * the count passes the level's gold limit. ResetInfo returns it to the frozen start.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 觉醒方块
/// </summary>
public class BlockSleep : BlockBase
{
    public GameObject Frozen;
    public GameObject Boom;
    public BlockSleepStatus _statu;
    public Transform sprite;
    public Sprite deadSprite;
    public Sprite originSprite;
    protected override void OnStart()
    {
        base.OnStart();
        // Locked from the start, so a frozen block cannot be dragged.
        canNotMove = true;
        if (sprite!=null)
        {
            // Saved so ResetInfo can put the original sprite back.
            originSprite = sprite.GetComponent<SpriteRenderer>().sprite;
        }
        Utility.Singleton<Utility.ObjectPoolManager>.Instance.Acquire(Effect_Level_Sleep.eff_sleep_tuowei.ToString(), null, followFx.transform);
        Utility.Singleton<Utility.ObjectPoolManager>.Instance.Acquire(Effect_Level_Sleep.eff_sleep_tuowei_place.ToString(), null, putDownEffect.transform);
        Utility.Singleton<Utility.ObjectPoolManager>.Instance.Acquire(Effect_Level_Sleep.eff_Bubble_bao.ToString(), null, Boom.transform);
        Utility.Singleton<Utility.ObjectPoolManager>.Instance.Acquire(Effect_Level_Sleep.eff_Bubble_loop.ToString(), null, Frozen.transform);

    }

    /// <summary>
    /// Order of states: Broken (frozen) becomes Fixed on the first tread, and Fixed becomes Decease
    /// on the next tread; Decease ignores further entries.
    /// </summary>
    public enum BlockSleepStatus
    {
        /// <summary>
        /// 未觉醒处于冻住状态
        /// </summary>
        Broken,
        /// <summary>
        /// 死亡
        /// </summary>
        Decease,
        /// <summary>
        /// 固定
        /// </summary>
        Fixed
    }
    /// <summary>
    /// 玩家进入触发
    /// </summary>
    public override void PlayerEnter()
    {
        // The base PlayerEnter is not called, so its layer change, lock and isTread flag are never
        // applied to this block.
        if (_statu == BlockSleepStatus.Broken)
        {
            Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_6.ToString(), true);
            WakeUP();
        }
        else if (_statu == BlockSleepStatus.Fixed)
        {
            if (PathFinding.jumpInPlace) {
                return;
            }
            StartCoroutine(BlockShake(sprite));
            Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.LockBlock.ToString());
            _statu = BlockSleepStatus.Decease;
            LevelLifeTime.Instance.levelCtrl.UsedCubeNum++;
            // Once more cubes are used than the level's GoldNum allows, the level is marked as
            // having added cubes.
            if (LevelLifeTime.Instance.levelCtrl.UsedCubeNum > LevelLifeTime.Instance.levelCtrl.LevelData.GoldNum) {
                UPDLevel.instance.isAddCubes = true;
            }
            UPDLevel.instance.pnLevel.SetBlockCount();
            canNotMove = true;
            
            cirrus.SetActive(true);
        }
    }

    protected override void ExitBlockLogic()
    {
        isPlayerEnter = false;
        // Only a block that was just woken becomes draggable when the player steps off; one in
        // Decease stays locked.
        if (_statu == BlockSleepStatus.Fixed)
        {
            canNotMove = false;
            sprite.GetComponent<TweenPosition>().enabled = true;
        }
    }

    void WakeUP()
    {
        _statu = BlockSleepStatus.Fixed;
        _cantBack = true;
        Frozen.SetActive(false);
        Boom.SetActive(true);
        // Grows from the 0.8 scale set by ResetInfo to full size in 0.2 seconds.
        sprite.DOScale(Vector3.one, 0.2f);
    }
    public override void ResetInfo()
    {
        base.ResetInfo();
        sprite.localPosition = Vector3.zero;
        // Restores the frozen look: original sprite, 0.8 scale and frozen effect, then locks the
        // block again.
        sprite.localScale = Vector3.one * 0.8f;
        sprite.GetComponent<SpriteRenderer>().sprite = originSprite;
        Frozen.SetActive(true);
        cirrus.SetActive(false);
        _statu = BlockSleepStatus.Broken;
        canNotMove = true;
    }
}
