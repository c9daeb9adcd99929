/*
 * Handles gravity pointing down, with world axes unchanged: platforms run along x, x grows from a
 * platform's start to its end, and height is y. The methods turn grid positions into the values
 * that platform building, jump planning and rotation checks need, and they query LevelLifeTime's
 * grid when a cell must be inspected. The float and vector arrays are fields reused across calls,
 * so the next call that fills an array overwrites the one returned before. GravityConvter keeps
 * one instance and hands it out while gravity is Down.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Down : GravityState
{
    private List<Platform> mPlatformList = new List<Platform>();

    /// <summary>
    /// Holds the last result of GetPlayerPosState, so a call for an unchanged column only clears
    /// its flag.
    /// </summary>
    PlayerPosInfo ppi;

    /// <summary>
    /// GetPlasHeight and PlayerToEndsDis both fill this array, so copy one result before calling
    /// the other.
    /// </summary>
    float[] floatDataArr = new float[2];
    Vector2[] vecDataArr = new Vector2[2];



    // gravityState 实现部分
    #region implements
    public Vector2 LeftDir
    {
        get { return Vector2.left; }
    }

    public Vector2 RightDir
    {
        get { return Vector2.right; }
    }

    public Vector2 DownDir
    {
        get { return Vector2.down; }
    }

    public Vector2 UpDir { get { return Vector2.up; } }
    public List<Platform> platformList { get { return mPlatformList; } }

    public Vector2 GetSituJumpPoi(Vector2 hitPoint, Vector2 playerPos, Vector2 endPos)
    {
        Vector2 sitGrid;
        if (playerPos.x <= endPos.x)
        {
            // The point sits 0.2 short of the hit point on the player's side, at the end's height:
            // player x 2, end x 5 and hit x 4.5 give (4.3, end.y).
            sitGrid = new Vector2(hitPoint.x - 0.2f, endPos.y);
        }
        else
        {
            sitGrid = new Vector2(hitPoint.x + 0.2f, endPos.y);
        }
        return sitGrid;
    }

    public Vector2 GetJumpPos(Vector2 pos)
    {
        return new Vector2(pos.x, pos.y + 1);
    }



    // 获取 location 相关数据
    public void SetPlatformRelationPos(ILocationState locState, Platform oth)
    {
        // Reads the positions along the platform axis (x) and the heights (y) of both platforms
        // from their start and end cubes.
        locState.curStaPoi = locState.ownerPla.start.CubePos.x;
        locState.curEndPoi = locState.ownerPla.end.CubePos.x;
        locState.curHei = locState.ownerPla.start.CubePos.y;

        locState.othStaPoi = oth.start.CubePos.x;
        locState.othEndPoi = oth.end.CubePos.x;
        locState.othHei = oth.start.CubePos.y;
    }


    // 获取动态方块
    public int GetCubeCompareResult(Vector2 self, Vector2 other)
    {
        // Orders cubes by x, so a sorted run goes from start to end.
        return self.x.CompareTo(other.x);
    }


    // 更细链接地面的 end 和 start
    public bool IsCloseCubes(Vector2 cur, Vector2 next)
    {
        // Accepts cubes one column apart on the same row, with slack for float error: (3,0) and
        // (4,0) pass, while (3,0) and (5,0) fail.
        if (Mathf.Abs(cur.x - next.x) < 1.05f && Mathf.Abs(cur.y - next.y) < 0.05f)
        {
            return true;
        }
        return false;
    }

    // 更细链接地面的 end 和 start
    public void UpdateBothEnds(Platform pla, Cube cube, ref float maxVal, ref float minVal)
    {
        // The caller seeds maxVal and minVal. The cube with the largest x becomes end and the one
        // with the smallest x becomes start, and both bounds can move in one call.
        Vector2 curPos = cube.transform.position;
        if (curPos.x > maxVal)
        {
            pla.end = cube;
            maxVal = curPos.x;
        }
        if (curPos.x < minVal)
        {
            pla.start = cube;
            minVal = curPos.x;
        }
    }

    /// <summary>
    /// 获取人物上/下一格中心点
    /// </summary>
    /// <param name="gridPos"></param>
    /// <returns></returns>
    public Vector2 GetAboveGridPos(Vector2 gridPos)
    {
        return new Vector2(gridPos.x, gridPos.y + 1);
    }

    public Vector2 GetBelowGridPos(Vector2 gridPos)
    {
        return new Vector2(gridPos.x, gridPos.y - 1);
    }

    /// <summary>
    /// 根据方块中心点获取脚的位置点
    /// </summary>
    /// <param name="sta"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    public Vector2[] GetFixedStartAndEnd(Vector2 sta, Vector2 end)
    {
        // Foot points sit one cell below each cube center.
        Vector2 newSta = new Vector2(sta.x, sta.y - 1);
        Vector2 newEnd = new Vector2(end.x, end.y - 1);

        vecDataArr[0] = newSta;
        vecDataArr[1] = newEnd;

        // vecDataArr is reused, so this result changes on the next call.
        return vecDataArr;
    }


    /// <summary>
    /// 获取连接平台的高度
    /// </summary>
    /// <param name="cur"></param>
    /// <param name="oth"></param>
    /// <returns></returns>
    public float[] GetPlasHeight(Platform cur, Platform oth)
    {
        // Heights come from the JumpPos of each platform's start cube.
        float plaCurHei = cur.start.JumpPos.y;
        float plaOthHei = oth.start.JumpPos.y;
        floatDataArr[0] = plaCurHei;
        floatDataArr[1] = plaOthHei;

        return floatDataArr;
    }


    #region TryLeapTo

    public PlayerPosInfo GetPlayerPosState(Vector2 playerPos, Vector2 lstPos)
    {
        // A new record is made only when the column changes. belowCube stays unset when the cell
        // below is empty, and isChangeGrid is true either way.
        if (!lstPos.x.Equals(playerPos.x))
        {
            ppi = new PlayerPosInfo();
            ppi.isChangeGrid = true;
            Vector2 downPos = new Vector2(playerPos.x, playerPos.y - 1);
            Cube belowCube = (Cube)LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(downPos);
            if (belowCube != null)
            {
                ppi.belowCube = belowCube;
                ppi.isChangeGrid = true;
            }
            return ppi;
        }
        else
        {
            // In the same column, the previous record is returned with only its flag cleared.
            ppi.isChangeGrid = false;
            return ppi;
        }
    }

    public Vector2 GetRelativeLoc(Vector2 cur, Vector2 next)
    {
        // Packs the two positions along the platform axis: x holds cur's position and y holds
        // next's.
        return new Vector2(cur.x, next.x);
    }

    public GlobalConfig.MoveType GetMoveType(Vector2 cur, Vector2 next)
    {
        GlobalConfig.MoveType moveType = GlobalConfig.MoveType.Line;
        cur = CustomExtension.IntV2(cur);
        next = CustomExtension.IntV2(next);

        // Compares the points after IntV2 is applied to both: from (2,3) to (3,1) y drops, so the
        // move is JumpDown.
        if (cur.y == next.y)
        {
            moveType = GlobalConfig.MoveType.Line;
        }
        else if (cur.y > next.y)
        {
            moveType = GlobalConfig.MoveType.JumpDown;
        }
        else if (cur.y < next.y)
        {
            moveType = GlobalConfig.MoveType.JumpUp;
        }
        return moveType;
    }

    public CurveInfo GetCurvePoint(Vector2 start, Vector2 end)
    {
        CurveInfo curveInfo = new CurveInfo();
        Vector2 curvePoint;
        // Casting truncates, so a gap of 1.9 counts as 1.
        int disX = (int)Mathf.Abs(start.x - end.x);
        int disY = (int)Mathf.Abs(start.y - end.y);
        float facOne = GlobalConfig.factor1;
        float facTwo = GlobalConfig.factor2;
        // A one-column hop weights the vertical part with factor3, or with factor4 once the rise
        // or drop passes threshold.
        if (disX == 1)
        {
            facTwo = GlobalConfig.factor3;
            if (disY > GlobalConfig.threshold)
            {
                facTwo = GlobalConfig.factor4;
            }
        }
        float dis = disX * facOne + disY * facTwo;
        // For adjacent columns the control point is the corner: a rising jump uses (start.x,
        // end.y) and a falling one uses (end.x, start.y). Wider jumps use the midpoint.
        if (Mathf.Abs(start.x - end.x) < 1.1f)
        {
            if (end.y > start.y)
            {
                curvePoint = new Vector2(start.x, end.y);
            }
            else
            {
                curvePoint = new Vector2(end.x, start.y);
            }
        }
        else
        {
            curvePoint = start + (end - start) * 0.5f;
        }
        // Raises the point by dis along y: from (0,0) to (4,0), dis is 4 times factor1, giving (2,
        // 4*factor1).
        curvePoint = new Vector2(curvePoint.x, curvePoint.y + dis);
        curveInfo.curvePoint = curvePoint;
        curveInfo.horDis = disX;
        return curveInfo;
    }

    public Vector2 GetLeftOffsetPoint(Vector2 point1, Vector2 point2)
    {
        // Returns the point one cell left of point1 along x, at point2's height;
        // GetRightOffsetPoint mirrors it.
        return new Vector2(point1.x - 1f, point2.y);
    }

    public Vector2 GetRightOffsetPoint(Vector2 point1, Vector2 point2)
    {
        return new Vector2(point1.x + 1f, point2.y);
    }

    public GlobalConfig.PlayerLoc WhereIsThePlayer(Vector2 playerPos, Vector2 startPoint, Vector2 endPoint)
    {
        GlobalConfig.PlayerLoc loc = GlobalConfig.PlayerLoc.UnKnow;
        // The checks run in order, so a player exactly on start counts as Left and exactly on end
        // as Right.
        if (playerPos.x <= startPoint.x)
        {
            loc = GlobalConfig.PlayerLoc.Left;
        }
        else if (playerPos.x >= endPoint.x)
        {
            loc = GlobalConfig.PlayerLoc.Right;
        }
        else if (playerPos.x > startPoint.x && playerPos.x < endPoint.x)
        {
            loc = GlobalConfig.PlayerLoc.Middle;
        }
        return loc;
    }

    public float[] PlayerToEndsDis(Vector2 playerPos, Vector2 startPoint, Vector2 endPoint)
    {
        // These are signed distances along x; a value goes negative when the player is past that
        // end.
        float startToPlayerDis = playerPos.x - startPoint.x;
        float playerToEndDis = endPoint.x - playerPos.x;

        floatDataArr[0] = startToPlayerDis;
        floatDataArr[1] = playerToEndDis;

        return floatDataArr;
    }

    public Vector2 GetExtraPoint4Jump(Vector2 sta, Vector2 end)
    {
        // Takes the midpoint of the jump and raises it half a cell: (0,0) to (2,2) gives (1,1.5).
        Vector2 extraPoint = (end - sta) * 0.5f + sta;
        return new Vector2(extraPoint.x, extraPoint.y + 0.5f);
    }

    // 查询是否是同一直线上的点临近点
    public bool IsOneLine(Vector2 sta, Vector2 end)
    {
        // Only the heights are compared, within 0.05; the x gap is ignored.
        if (Mathf.Abs(sta.y - end.y) < 0.05f)
        {
            return true;
        }
        return false;
    }

    public GlobalConfig.RotateDir GetRotateDir(Vector2 playerPos)
    {
        // Cells 1 and 2 are to the player's right, on its row and the row below; cells 3 and 4 are
        // the same on the left.
        Vector2 checkPos1 = new Vector2(playerPos.x + 1, playerPos.y);
        Vector2 checkPos2 = new Vector2(playerPos.x + 1, playerPos.y - 1);
        Vector2 checkPos3 = new Vector2(playerPos.x - 1, playerPos.y);
        Vector2 checkPos4 = new Vector2(playerPos.x - 1, playerPos.y - 1);
        bool isEmpty1 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(checkPos1);
        bool isEmpty2 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(checkPos2);
        bool isEmpty3 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(checkPos3);
        bool isEmpty4 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(checkPos4);
        // All four empty gives Both. Otherwise an empty right pair gives Clockwise, an empty left
        // pair gives Anticlockwise, and anything else gives Staty.
        if (isEmpty1 && isEmpty2 && isEmpty3 && isEmpty4)
        {
            return GlobalConfig.RotateDir.Both;
        }
        else if (isEmpty1 && isEmpty2)
        {
            return GlobalConfig.RotateDir.Clockwise;
        }
        else if (isEmpty3 && isEmpty4)
        {
            return GlobalConfig.RotateDir.Anticlockwise;
        }
        return GlobalConfig.RotateDir.Staty;
    }
    #endregion
    #endregion
}
