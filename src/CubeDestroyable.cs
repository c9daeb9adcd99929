using UnityEngine;
using Utility;

/// <summary>
/// A wall cube that breaks once the player has stepped off it: it leaves the grid and its platform
/// and is kept hidden until the level is played again.
/// </summary>
public class CubeDestroyable : Cube, IColliderAble
{
    public bool isDestroyed;

    void IColliderAble.OnPlayerEnterCube()
    {
    }

    void IColliderAble.OnPlayerLeaveCube()
    {
        if (isDestroyed)
        {
            return;
        }
        isDestroyed = true;
        Platform platform = onwerPlatform;
        LevelLifeTime.Instance.levelCtrl.cubeCtrl.RemoveCube(this);
        SetVisible(false);
        Singleton<ObjectPoolManager>.Instance.Acquire(Effect_Level_Common.eff_Collapse.ToString(), fx =>
        {
            fx.myTran.position = Trans.position;
        });
        if (platform != null)
        {
            LevelLifeTime.Instance.levelCtrl.plaControl.OnDestryCubeDes(platform);
        }
        Singleton<EventManager>.Instance.DispatchEvent(EventID.DstAbleCubeDst, this);
    }

    public void ResetInfo()
    {
        isDestroyed = false;
        GetComponent<Collider2D>().enabled = true;
        SetVisible(true);
    }

    void SetVisible(bool visible)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = visible;
        }
    }
}
