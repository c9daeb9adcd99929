/*
 * A placeable cube whose jump position and sort order are taken from the level's current gravity
 * state, so both change when gravity changes. Clean detaches it from its parent and owner
 * platform, then Reset clears myMonther.
 */
using UnityEngine;

public class Cube : ConfigurableObject, System.IComparable<Cube>
{
    public string textrueName;

    public bool ignoreRaycast;

    public Platform myMonther;

    /// <summary>
    /// 所属平台
    /// </summary>
    public Platform onwerPlatform;

    // 构建方块时的偏移量因子，以左上方的方块为基准方块，0：基础方块 -1或1 为相隔一格(保持方块大小=1偏移量也=1)
    public int tempOffset = 1;

    public Vector2 CubePos
    {
        get { return Trans.position; }
    }

    public Vector2 JumpPos
    {
        get { return LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetJumpPos(CubeTrans.position); }
    }

    public Transform CubeTrans
    {
        get { return Trans; }
    }

    protected virtual void Start()
    {
    }

    public void Clean()
    {
        // Setting parent to null keeps the world position, so a cleaned cube stays where it was.
        CubeTrans.parent = null;
        onwerPlatform = null;
        Reset();
    }

    public void Reset()
    {
        myMonther = null;
    }

    public int CompareTo(Cube other)
    {
       return LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetCubeCompareResult(CubeTrans.position, other.CubeTrans.position);
    }

}
