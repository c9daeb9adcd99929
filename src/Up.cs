/*
 * Maps grid coordinates to gravity-relative ones when gravity points up: local down is world +y,
 * local left is world +x, and height along the gravity axis is taken as -y. Platforms run along x,
 * with start as the cube of highest x and end as the one of lowest x, so "relative position" along
 * a platform is -x. Each method answers one question (adjacency, ends, heights, move type, curve
 * control point, player location, free rotation space) in these local terms, reading the shared
 * grid through LevelLifeTime where cells must be looked up. The arrays returned by
 * GetFixedStartAndEnd, GetPlasHeight and PlayerToEndsDis are fields reused on every call, so a
 * caller that keeps one sees it overwritten by the next call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 重力方向向上
/// </summary>
public class Up: GravityState
{
    /// <summary>
    /// Last player-position result; GetPlayerPosState rebuilds it only when x changes and otherwise
    /// returns it with isChangeGrid cleared.
    /// </summary>
    PlayerPosInfo ppi;
    /// <summary>
    /// 一个平台可以划分为若干个连续的cube,这些cube放在一个集合中处理
    /// </summary>
    List<Platform> mPlatformList = new List<Platform>();

    /// <summary>
    /// 给定一个相关cube,得到相连接的cube[连续的方块]。
    /// 长度为stepLen的一个数组，用于放置两端的临时数据。
    /// </summary>
    Vector2[] vecDataArr = new Vector2[2];

    /// <summary>
    /// 修正两端
    /// </summary>
    Vector2[] fixBothEnds = new Vector2[2];

    /// <summary>
    /// 高度
    /// </summary>
    float[] plasHei = new float[2];
    
    /// <summary>
    /// 到平台的距离
    /// </summary>
    float[] toEndsDis = new float[2];

    /// <summary>
    /// 左边方向
    /// </summary>
    public Vector2 LeftDir
    {
        get
        {

            // The frame is turned half a turn, so local left is world +x and local right is world
            // -x.
            return Vector2.right;
        }

    }

    /// <summary>
    /// 右边方向
    /// </summary>
    public Vector2 RightDir
    {
        get
        {

            return Vector2.left;
        }

    }

    /// <summary>
    /// 向下
    /// </summary>
    public Vector2 DownDir
    {
        get
        {

            // Gravity pulls toward world +y, so one cell "below" is y + 1, as GetBelowGridPos and
            // GetPlayerPosState use.
            return Vector2.up;
        }
    }

    /// <summary>
    /// 向上
    /// </summary>
    public Vector2 UpDir
    {
        get
        {

            return Vector2.down;
        }
    }

    /// <summary>
    /// 平台列表
    /// </summary>
    public List<Platform> platformList
    {
        get
        {
            return this.mPlatformList;
        }
    }

    #region IClassfiyHelper实现

    /// <summary>
    /// 得到进行跳跃的目标点
    /// </summary>
    /// <returns>The jump point.</returns>
    /// <param name="playerPos">Player position.</param>
    /// <param name="endPos">End position.</param>
    public Vector2 GetSituJumpPoi(Vector2 hitPoint,Vector2 playerPos, Vector2 endPos)
    {
        // The target keeps the end's y and sits 0.2 off the hit point in x, on the player's side:
        // a player at x 4 with end at x 2 gets hitPoint.x + 0.2.
        if (playerPos.x >= endPos.x)
        {
            return new Vector2(hitPoint.x+0.2f, endPos.y);
        }
        else
        {
            return new Vector2(hitPoint.x -0.2f, endPos.y);
        }

    }

    public Vector2 GetJumpPos(Vector2 pos)
    {
        // One cell against gravity, the same cell GetAboveGridPos returns.
        return new Vector2(pos.x, pos.y - 1);
    }

    /// <summary>
    /// 得到平台之间的相关点
    /// </summary>
    /// <returns>The sta and end poi.</returns>
    /// <param name="locState">Loc state.</param>
    /// <param name="oth">Oth.</param>
    public void SetPlatformRelationPos(ILocationState locState, Platform oth)
    {
        // Positions along the platform are negated x, so start (highest x) gives the smallest
        // value; heights are negated y so a higher platform gives a larger value.
        locState.curStaPoi = -locState.ownerPla.start.CubePos.x;
        locState.curEndPoi = -locState.ownerPla.end.CubePos.x;
        locState.curHei = -locState.ownerPla.start.CubePos.y;

        locState.othStaPoi = -oth.start.CubePos.x;
        locState.othEndPoi = -oth.end.CubePos.x;
        locState.othHei = -oth.start.CubePos.y;
    }

    /// <summary>
    /// 方块比较
    /// </summary>
    /// <returns>The cube compare result.</returns>
    /// <param name="self">Self.</param>
    /// <param name="other">Other.</param>
    public int GetCubeCompareResult(Vector2 self, Vector2 other)
    {

        // Orders cubes by ascending world x, which under this gravity is from the end side toward
        // the start side.
        return self.x.CompareTo(other.x);
    }

    /// <summary>
    /// 判断方块是否是相连的
    /// </summary>
    /// <returns>The close cubes.</returns>
    /// <param name="cur">Current.</param>
    /// <param name="next">Next.</param>
    public bool IsCloseCubes(Vector2 cur, Vector2 next)
    {

        // Neighbours in the same row: x within one cell (1.05 tolerates float drift) and y equal
        // within 0.05; (3,5) and (4,5) match, (3,5) and (5,5) do not.
        if (Mathf.Abs(cur.x - next.x) < 1.05f && Mathf.Abs(cur.y - next.y) < 0.05f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 更新两端
    /// </summary>
    /// <param name="pla">Pla.</param>
    /// <param name="cube">Cube.</param>
    /// <param name="maxVal">Max variable.</param>
    /// <param name="minVal">Minimum value.</param>
    public void UpdateBothEnds(Platform pla, Cube cube, ref float maxVal, ref float minVal)
    {
        Vector2 pos = cube.transform.position;

        // The two checks are independent, so one cube can move both bounds; start tracks the
        // highest x and end the lowest, the reverse of what the names alone suggest.
        if (pos.x > maxVal)
        {
            pla.start = cube ;
            maxVal = pos.x;
        }

        if (pos.x < minVal)
        {
            pla.end = cube;
            minVal = pos.x;
        }
    }

    public Vector2 GetAboveGridPos(Vector2 gridPos)
    {
        return new Vector2(gridPos.x, gridPos.y - 1);
    }

    public Vector2 GetBelowGridPos(Vector2 gridPos)
    {
        return new Vector2(gridPos.x, gridPos.y + 1);
    }


    public Vector2[] GetFixedStartAndEnd(Vector2 sta, Vector2 end)
    {
        // Each end moves one cell down (y + 1), onto the row beneath it.
        Vector2 newSta = new Vector2(sta.x, sta.y + 1);
        Vector2 newEnd = new Vector2(end.x, end.y + 1);

        fixBothEnds[0] = newSta;
        fixBothEnds[1] = newEnd;
        return fixBothEnds;
    }


    public float[] GetPlasHeight(Platform cur, Platform oth)
    {
        // Height is the negated y of each platform's start jump position; the shared array holds
        // current then other.
        float curHei = -cur.start.JumpPos.y;
        float othHei = -oth.start.JumpPos.y;

        plasHei[0] = curHei;
        plasHei[1] = othHei;
        return plasHei;
    }
    public   PlayerPosInfo GetPlayerPosState(Vector2 playerPos,Vector2 lstPos)
    {
        // Change is detected on x alone, the axis the player moves along here; a move in y only
        // keeps the previous result.
        if (!lstPos.x.Equals(playerPos.x))
        {
            ppi = new PlayerPosInfo();
            ppi.isChangeGrid = true;

            // Looks up the cell one step toward gravity; if it holds nothing, belowCube stays
            // unset on the new result.
            Vector2 beLowPos = new Vector2(playerPos.x, playerPos.y + 1);
            Cube belowCube = (Cube)LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(beLowPos);
            if (belowCube != null)
            {
                ppi.belowCube = belowCube;

                ppi.isChangeGrid = true;
            }

            return ppi;
        }
        else
        {
            ppi.isChangeGrid = false;

            return ppi;
        }
    }

    /// <summary>
    /// 得到相对位置
    /// </summary>
    /// <returns>The relative loc.</returns>
    /// <param name="cur">Current.</param>
    /// <param name="next">Next.</param>
    public  Vector2 GetRelativeLoc(Vector2 cur, Vector2 next)
    {
        // Negated x so the value grows from a platform's start toward its end, matching
        // SetPlatformRelationPos.
        return new Vector2(-cur.x, -next.x);
    }


    /// <summary>
    /// 得到当前的移动操作方式
    /// </summary>
    /// <returns>The type of the move.</returns>
    /// <param name="cur">Current.</param>
    /// <param name="next">Next.</param>
    public  GlobalConfig.MoveType GetMoveType(Vector2 cur, Vector2 next)
    {
        GlobalConfig.MoveType moveType = GlobalConfig.MoveType.Line;
        cur = CustomExtension.IntV2(cur);
        // Both points are passed through IntV2 before comparing, so the decision rests on
        // whole-cell rows.
        next = CustomExtension.IntV2(next);

        if (cur.y == next.y)
        {
            moveType = GlobalConfig.MoveType.Line;
        }
        else if (cur.y < next.y)
        {
            moveType = GlobalConfig.MoveType.JumpDown;
        }
        else if (cur.y > next.y)
        {
            moveType = GlobalConfig.MoveType.JumpUp;
        }

        return moveType;
    }

    /// <summary>
    /// 得到曲线的点
    /// </summary>
    /// <returns>The curve point.</returns>
    /// <param name="start">Start.</param>
    /// <param name="end">End.</param>
    public CurveInfo GetCurvePoint(Vector2 start, Vector2 end)
    {
        CurveInfo curveInfo;
        curveInfo = new CurveInfo();

        Vector2 curvePoint;
        int hroDis = (int)Mathf.Abs(start.x - end.x);
        int verDis = (int)Mathf.Abs(start.y - end.y);
        float facOne = GlobalConfig.factor1;
        float facTwo = GlobalConfig.factor2;
        // A one-column gap picks factor3, or factor4 when the vertical gap passes the threshold;
        // otherwise factor2 scales the vertical part.
        if (hroDis == 1)
        {
            facTwo = GlobalConfig.factor3;
            if (verDis > GlobalConfig.threshold)
            {
                facTwo = GlobalConfig.factor4;
            }
        }
        float length = hroDis * facOne + verDis * facTwo;

        // Unlike hroDis this distance is not truncated, so it is tested against 1.1 as a float.
        float disVal = Mathf.Abs(start.x-end.x);

        if (disVal<1.1f)
        {
            // For near columns the control point is a corner: if end is lower (greater y) take
            // end's x with start's y, otherwise start's x with end's y.
            if (end.y>start.y)
            {
                curvePoint = new Vector2(end.x, start.y);
            }else
            {
                curvePoint = new Vector2(start.x, end.y);
            }
        }else
        {
            // Wider gaps use the midpoint; start (0,0) and end (3,2) give (1.5,1), hroDis 3,
            // verDis 2, length 3*factor1 + 2*factor2.
            curvePoint = start + (end - start) * 0.5f;
        }

        // Lifting by length means moving to smaller y, against gravity, so the arc bulges upward.
        curvePoint = new Vector2(curvePoint.x, curvePoint.y-length);

        curveInfo.curvePoint = curvePoint;
        curveInfo.horDis = hroDis;

        return curveInfo;
    }


    /// <summary>
    /// 得到左侧的点
    /// </summary>
    /// <returns>The point1.</returns>
    /// <param name="point1">Point1.</param>
    /// <param name="point2">Point2.</param>
    public Vector2 GetLeftOffsetPoint(Vector2 point1, Vector2 point2)
    {
        // Steps one cell in local left (+x) from point1 and takes point2's row.
        Vector2 lPos = point1 + LeftDir;
        return new Vector2(lPos.x, point2.y);
    }

    /// <summary>
    /// 得到右侧的点
    /// </summary>
    /// <returns>The point1.</returns>
    /// <param name="point1">Point1.</param>
    /// <param name="point2">Point2.</param>
    public Vector2 GetRightOffsetPoint(Vector2 point1, Vector2 point2)
    {
        Vector2 point3 = point1 + RightDir;
        point3 = new Vector2(point3.x,point2.y);

        return point3;
    }

    /// <summary>
    /// 玩家位置
    /// </summary>
    /// <returns>The location.</returns>
    /// <param name="playerPos">Player position.</param>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    public GlobalConfig.PlayerLoc WhereIsThePlayer(Vector2 playerPos, Vector2 startPoint, Vector2 endPoint)
    {
        GlobalConfig.PlayerLoc playerLoc = GlobalConfig.PlayerLoc.UnKnow;

        // Start has the highest x, so x at or past it is the Left side and x at or below end is
        // the Right side.
        if (playerPos.x >= startPoint.x)
        {
            playerLoc = GlobalConfig.PlayerLoc.Left;
        }
        else if (playerPos.x <= endPoint.x)
        {
            playerLoc = GlobalConfig.PlayerLoc.Right;
        }
        else if (playerPos.x<startPoint.x&&playerPos.x>endPoint.x)
        {
            playerLoc = GlobalConfig.PlayerLoc.Middle;
        }

        return playerLoc;
    }

    /// <summary>
    /// 玩家到平台的距离
    /// </summary>
    /// <returns>The ends dis.</returns>
    /// <param name="playerPos">Player position.</param>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    public float[] PlayerToEndsDis(Vector2 playerPos, Vector2 startPoint, Vector2 endPoint)
    {
        // Distances along -x: start x 5, end x 1, player x 3 gives [2, 2]; a value turns negative
        // once the player is beyond that end.
        toEndsDis[0] = startPoint.x - playerPos.x;
        toEndsDis[1] = playerPos.x-endPoint.x;
        return toEndsDis;
    }

    /// <summary>
    /// 得到额外点
    /// </summary>
    /// <returns>The extra point4 jump.</returns>
    /// <param name="sta">Sta.</param>
    /// <param name="end">End.</param>
    public Vector2 GetExtraPoint4Jump(Vector2 sta, Vector2 end)
    {
        Vector2 exPoint = (end - sta) * 0.5f + sta;

        // Midpoint of the two points, raised half a cell against gravity.
        return new Vector2(exPoint.x, exPoint.y - 0.5f);
    }

    public bool IsOneLine(Vector2 sta, Vector2 end)
    {

        // Same row when the y values differ by less than 0.05.
        if (Mathf.Abs(sta.y - end.y) < 0.05f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 得到旋转方向
    /// </summary>
    /// <returns>The rotate dir.</returns>
    /// <param name="playerPos">Player position.</param>
    public GlobalConfig.RotateDir GetRotateDir(Vector2 playerPos)
    {
        // Each side pair is the neighbouring cell in x plus the cell beneath it (y + 1); a side is
        // free only when both are unoccupied.
        Vector2 block = new Vector2(playerPos.x - 1, playerPos.y);
        Vector2 lBlock = new Vector2(playerPos.x - 1, playerPos.y + 1);

        Vector2 block1 = new Vector2(playerPos.x + 1, playerPos.y);
        Vector2 lBlock1 = new Vector2(playerPos.x + 1, playerPos.y + 1);

        bool isRotate = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(block);
        bool isLRotate = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(lBlock);

        bool isRotate1 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(block1);
        bool isLRotate1 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(lBlock1);

        // Both sides free gives Both, the -x side alone Clockwise, the +x side alone
        // Anticlockwise, and neither Staty.
        if (isRotate && isLRotate && isRotate1 && isLRotate1)
        {
            return GlobalConfig.RotateDir.Both;
        }
        else if (isRotate && isLRotate)
        {
            return GlobalConfig.RotateDir.Clockwise;
        }
        else if (isRotate1 && isLRotate1)
        {
            return GlobalConfig.RotateDir.Anticlockwise;
        }
        return GlobalConfig.RotateDir.Staty;
    }
    #endregion
}
