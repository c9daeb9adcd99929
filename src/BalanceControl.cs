using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Utility;

/// <summary>
/// The seesaw of balance levels. The map tilts about its middle column by the weight of the
/// blocks on each half: each block more on the left lowers the left half one cell and raises the
/// right half one cell (the walls, blocks, items, gate and a player standing there move with
/// their half). The borders above and below show how far the map can tilt.
/// </summary>
public class BalanceControl : IController
{
    public BalanceBorder Upborder;
    public BalanceBorder Downborder;
    /// <summary> The tilt now: cells the right half is above its map place (the left half as many below). </summary>
    public int offset;
    /// <summary> The change of the tilt by the last balancing. </summary>
    public int end;
    /// <summary> A tilt is under way. </summary>
    public bool balancing;
    /// <summary> Seconds a tilt by one cell takes. </summary>
    public float cellTime = 0.3f;

    LevelData data;

    public BalanceControl(LevelData data)
    {
        this.data = data;
    }

    float Middle
    {
        get { return data.Line / 2 - 0.5f; }
    }

    /// <summary> The lowest and highest rows the camera may look at while the map tilts. </summary>
    public float DownY
    {
        get { return data.Row / 2f - data.Line / 2f; }
    }

    public float UpY
    {
        get { return data.Row / 2f + data.Line / 2f; }
    }

    public void OnLine()
    {
    }

    public void OffLine()
    {
        balancing = false;
    }

    /// <summary> The borders come in once the camera has shown the level. </summary>
    public void BorderEnable()
    {
        Transform camTrans = LevelLifeTime.Instance.levelCtrl.folCamera.transform;
        Upborder.Begin(camTrans);
        Downborder.Begin(camTrans);
    }

    /// <summary> No taps or drags until the tilt has ended. </summary>
    public void DisableInput()
    {
        UPDLevel.instance.canNotDragBlock = true;
        LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = true;
    }

    /// <summary>
    /// Weighs the halves and tilts the map to match; callBack runs when the map has settled (at
    /// once if nothing moves). The grid and the platforms are built anew after a tilt.
    /// </summary>
    public void MakeBalance(Action callBack)
    {
        LevelCtrl levelCtrl = LevelLifeTime.Instance.levelCtrl;
        int left = 0;
        int right = 0;
        for (int i = 0; i < levelCtrl.BlockList.Count; i++)
        {
            float x = levelCtrl.BlockList[i].transform.position.x;
            if (x < Middle)
            {
                left++;
            }
            else if (x > Middle)
            {
                right++;
            }
        }
        int target = Mathf.Clamp(left - right, -data.Line / 2, data.Line / 2);
        end = target - offset;
        if (end == 0)
        {
            if (callBack != null)
            {
                callBack();
            }
            return;
        }
        offset = target;
        balancing = true;
        List<Transform> moved = new List<Transform>();
        Transform player = levelCtrl.characterControl.playerTrans;
        foreach (Cube cube in levelCtrl.cubeCtrl.allCubeList)
        {
            moved.Add(cube.transform);
        }
        foreach (Item item in levelCtrl.ItemCtrl.ItemList)
        {
            moved.Add(item.transform);
        }
        moved.Add(levelCtrl.outGate.transform);
        moved.Add(player);
        float duration = Mathf.Abs(end) * cellTime;
        Tween last = null;
        for (int i = 0; i < moved.Count; i++)
        {
            Transform t = moved[i];
            // Cubes sit under their platforms, so their world places are tweened one by one.
            int dir = t.position.x > Middle ? 1 : (t.position.x < Middle ? -1 : 0);
            last = t.DOMove(t.position + Vector3.up * dir * end, duration);
        }
        last.OnComplete(() =>
        {
            balancing = false;
            levelCtrl.cubeCtrl.ReCreatePlatform();
            levelCtrl.plaControl.FindPlatformLink();
            levelCtrl.characterControl.ReCheckStandingCube();
            UPDLevel.instance.canNotDragBlock = false;
            levelCtrl.characterControl.canNotMove = false;
            Singleton<EventManager>.Instance.DispatchEvent(EventID.BalanceChange, offset);
            if (callBack != null)
            {
                callBack();
            }
        });
    }

    /// <summary> Level again, for a replay (the level puts the objects back). </summary>
    public void ResetInfo()
    {
        offset = 0;
        end = 0;
        balancing = false;
    }
}
