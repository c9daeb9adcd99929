/*
 * Owns one GravityState per direction and keeps the current one in step with the CurGravity enum.
 * ChangeGravity picks a rotation direction and steps a 0–3 index through the gravity values. It
 * then clears grid and platform data, re-places every cube and rebuilds platform links under the
 * new gravity. Reset returns everything to Down with clockwise rotation.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 重力转换器，管理着不同的重力状态变换方式
/// </summary>
[System.Serializable]
public class GravityConvter
{
    /// <summary>
    /// 是否处于旋转过程中
    /// </summary>
    public bool isRotating = false;

    //顺时针或逆时针旋转
    private bool mIsClockwiseRotate = true;
    [SerializeField]
    private GlobalConfig.Gravity mCurGravity;
    private GravityState mCurGravityState;

    /// <summary>
    /// gravity Index
    /// </summary>
    private int gIdx;

    // 四个方向的重力状态
    private GravityState gravityDown;
    private GravityState gravityLeft;
    private GravityState gravityUp;
    private GravityState gravityRight;

    public GravityConvter()
    {
        // 实例化不同重力状态
        gravityDown = new Down();
        gravityLeft = new Left();
        gravityUp = new Up();
        gravityRight = new Right();

        // Goes through the property so that mCurGravityState is set from the start.
        CurGravity = GlobalConfig.Gravity.Down;
    }

    public bool IsClockwiseRotate
    {
        get { return mIsClockwiseRotate; }
        set { mIsClockwiseRotate = value; }
    }

    [SerializeField]
    public GlobalConfig.Gravity CurGravity
    {
        get
        {
            return mCurGravity;
        }

        set
        {
            // Stores the enum and swaps the active state together; an unknown value leaves the
            // state null and logs an error.
            mCurGravity = value;
            switch (value)
            {
                case GlobalConfig.Gravity.Down:
                    mCurGravityState = gravityDown;
                    break;
                case GlobalConfig.Gravity.Left:
                    mCurGravityState = gravityLeft;
                    break;
                case GlobalConfig.Gravity.Up:
                    mCurGravityState = gravityUp;
                    break;
                case GlobalConfig.Gravity.Right:
                    mCurGravityState = gravityRight;
                    break;
                default:
                    mCurGravityState = null;
                    Debug.LogError("未知重力？");
                    break;
            }
        }
    }

    public GravityState CurGravityState
    {
        get { return mCurGravityState; }
    }

    // 重置重力转换器
    public void Reset()
    {
        LevelLifeTime.Instance.levelCtrl.gridInfo.RemoveAllGriad();
        LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpAllPla();

        mIsClockwiseRotate = true;
        isRotating = false;
        CurGravity = GlobalConfig.Gravity.Down;
        // Keeps gIdx 0 paired with Down, as the constructor does.
        gIdx = 0;
    }

    /// <summary>
    /// GetMySideCube reuses this array, so each call overwrites the previous hits.
    /// </summary>
    RaycastHit2D[] sideCubes = new RaycastHit2D[2];

    /// <summary>
    /// 检测两侧是否有方块，提高带入感
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="dis"></param>
    /// <returns></returns>
    public RaycastHit2D[] GetMySideCube(Vector3 pos, float dis = 1f)
    {
        // The rays follow the current state's left and right, so "left" turns with gravity; the
        // mask hits only layers 12 and 13.
        sideCubes[0] = Physics2D.Raycast(pos, mCurGravityState.LeftDir, dis, 1 << 12 | 1 << 13);
        sideCubes[1] = Physics2D.Raycast(pos, mCurGravityState.RightDir, dis, 1 << 12 | 1 << 13);
        return sideCubes;
    }

    /// <summary>
    /// 转换重力状态,需要获得地图转动方向
    /// </summary>
    public bool ChangeGravity(GlobalConfig.RotateDir dir)
    {

        if (IsClockwiseRotate)
        {
            // Any value other than Both or the current direction flips the direction before
            // stepping, Staty included.
            if (dir != GlobalConfig.RotateDir.Both && dir != GlobalConfig.RotateDir.Clockwise)
            {
                // 如果单向无法继续旋转了就改变旋转方向
                IsClockwiseRotate = false;
            }
        }
        else
        {
            if (dir != GlobalConfig.RotateDir.Both && dir != GlobalConfig.RotateDir.Anticlockwise)
            {
                // 如果单向无法继续旋转了就改变旋转方向
                IsClockwiseRotate = true;
            }
        }
        
        if (IsClockwiseRotate)
        {
            gIdx ++;
        }
        else
        {
            gIdx --;
        }

        // Wraps the index into 0–3: clockwise from 3 goes to 0, and anticlockwise from 0 goes to
        // 3.
        if (gIdx > 3)
        {
            gIdx = 0;
        }
        else if (gIdx < 0)
        {
            gIdx = 3;
        }
        // Old grid and platform data are cleared before gravity changes, then cubes are placed and
        // platforms linked, so links come only from the new placement.
        LevelLifeTime.Instance.levelCtrl.gridInfo.RemoveAllGriad();
        LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpAllPla();
        CurGravity = (GlobalConfig.Gravity)gIdx;


        PlaceCubes();
        LevelLifeTime.Instance.levelCtrl.plaControl.FindPlatformLink();

        return IsClockwiseRotate;
    }


    /// <summary>
    /// 放置方块
    /// </summary>
    public void PlaceCubes()
    {
        CubeControl cubeSys = LevelLifeTime.Instance.levelCtrl.cubeCtrl;
        // The list is sorted with the elements' default comparison, so cubes are placed in a fixed
        // order.
        cubeSys.allCubeList.Sort();
        for (int i = 0; i < cubeSys.allCubeList.Count; i++)
        {
            cubeSys.PlaceCube(cubeSys.allCubeList[i].transform);
        }
    }
}
