/*
 * Block whose click, while the player stands on it, rotates the level's gravity. It asks the
 * gravity state for a direction from the player's position, parents the player to this block, and
 * turns every block in the level's block list by 90 degrees with DOTween. The player is unparented
 * and the rotation flags and UI input are restored when this block's own rotation completes.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 重力方块
/// </summary>
public class BlockGravity : BlockBase
{

    /// <summary>
    /// 旋转方块的过程中，禁止重力切换
    /// </summary>
    bool isRotating = false;
    Transform player;
    public Transform block;
    protected override void OnStart()
    {
        base.OnStart();
        // Fills the trail and placement effect holders from the object pool with the
        // gravity-specific effects.
        Utility.Singleton<Utility.ObjectPoolManager>.Instance.Acquire(Effect_Level_Gravity.eff_gravity_tuowei.ToString(),null, followFx.transform);
        Utility.Singleton<Utility.ObjectPoolManager>.Instance.Acquire(Effect_Level_Gravity.eff_gravity_tuowei_place.ToString(),null, putDownEffect.transform);

    }

    /// <summary>
    /// 玩家进入触发
    /// </summary>
    public override void PlayerEnter()
    {
        if (!canNotMove) {
            // Shakes only on the first tread, before the base method locks the block.
            StartCoroutine(BlockShake(block));
        }
        base.PlayerEnter(); 
    }

    public override void OnClick()
    {
        // A second click is ignored until the running rotation has finished.
        if (isPlayerEnter && !isRotating) {

            player = LevelLifeTime.Instance.levelCtrl.characterControl.playerTrans;
            GlobalConfig.RotateDir dir = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetRotateDir(player.position);
            // Staty means the rotation is blocked, so nothing changes.
            if (dir == GlobalConfig.RotateDir.Staty) {
                Debug.Log("有障碍，无法切换重力");
                return;
            }
            isRotating = true;

            LevelLifeTime.Instance.levelCtrl.gravityConvter.isRotating = isRotating;
            UICamera.ignoreAllEvents = true;
            // Parented so the player turns with this block during the rotation.
            player.parent = BlockTrans;

            bool isRight=LevelLifeTime.Instance.levelCtrl.gravityConvter.ChangeGravity(dir);
            // A true result from ChangeGravity turns blocks by -90 degrees around z; false turns
            // them by +90, and the level panel is turned by the same amount.
            if (isRight)
            {
                AnimBlock(new Vector3(0, 0, -90));
                UPDLevel.instance.pnLevel.ChangeBlockDir(new  Vector3(0, 0, -90));
            }
            else
            {
                AnimBlock(new Vector3(0, 0, 90));
                UPDLevel.instance.pnLevel.ChangeBlockDir(new Vector3(0, 0,90));
            }
        }
    }

    void AnimBlock(Vector3 rotateVal)
    {
        System.Collections.Generic.List<BlockBase> blocks = LevelLifeTime.Instance.levelCtrl.BlockList;
        for (int i = 0; i < blocks.Count; i++)
        {
            ((BlockGravity)blocks[i]).AnimRotate(rotateVal);
        }
    }

    void OnRotate()
    {
    }
    /// <summary>
    /// 旋转完成,取消角色的父子关系
    /// </summary>
    void OnRotateCompleteWithPlayer()
    {
                
        UICamera.ignoreAllEvents = false;
        isRotating = false;
        player.parent = null;//角色设置为空节点
        LevelLifeTime.Instance.levelCtrl.gravityConvter.isRotating = isRotating;
    }
    void AnimRotate(Vector3 rotateVal)
    {
        if (isPlayerEnter) {
            // Only a block with the player on it restores the gravity, UI and parent state on
            // completion.
            BlockTrans.DORotate(rotateVal, 0.6f, RotateMode.LocalAxisAdd).OnComplete(OnRotateCompleteWithPlayer);
        } else {
            // Untrodden blocks are locked for the 0.6-second turn and unlocked after; trodden
            // blocks stay locked.
            if (!isTread) {
                canNotMove = true;
            }
            BlockTrans.DORotate(rotateVal, 0.6f, RotateMode.LocalAxisAdd).OnComplete(()=> {
                if (!isTread) {
                canNotMove = false;
            }
            });
        }
    }
}
