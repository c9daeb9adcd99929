using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 重力方向为右：横坐标代表相对高度，只能在纵坐标上进行移动方块。
/// </summary>
public class Right: GravityState
{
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
    float[] plasHei=new float[2];

 
    /// <summary>
    /// 曲线数据
    /// </summary>
    Vector2[] curveData = new Vector2[2];

    /// <summary>
    /// 到平台的距离
    /// </summary>
    
    float[] toEndsDis=new float[2];


   /// <summary>
   /// 左边方向
   /// </summary>
    public  Vector2 LeftDir
    {
        get
        {
           
            return Vector2.down;
        }

    }

    /// <summary>
    /// 右边方向
    /// </summary>
    public   Vector2 RightDir
    {
        get
        {
            
           return Vector2.up  ;
        }
        
    }

    /// <summary>
    /// 向下
    /// </summary>
    public   Vector2 DownDir
    {
        get
        {
           
            return Vector2.right;
        }
    }

    /// <summary>
    /// 向上
    /// </summary>
    public   Vector2 UpDir
    {
        get
        {
          
            return Vector2.left;
        }
    }

    /// <summary>
    /// 平台列表
    /// </summary>
    public  List<Platform> platformList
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
    public Vector2 GetSituJumpPoi(Vector2 hitPoint,Vector2 playerPos,Vector2 endPos)
    {
        if (playerPos.y<= endPos.y)
        {
            // When the player is at or below the end along y, the target sits 0.2 below the hit
            // point on y, otherwise 0.2 above, so the landing point stays on the player's side of
            // the hit, at the end's x.
            return new Vector2(endPos.x,hitPoint.y-0.2f);
        }
        else
        {
            return new Vector2(endPos.x, hitPoint.y+0.2f);
        }

    }

    public   Vector2 GetJumpPos(Vector2 pos)
    {
        // Gravity points to +x here, so one step "up" is x - 1: a cube at (4, 2) gives the jump
        // position (3, 2).
        return new Vector2(pos.x - 1, pos.y);
    }

    /// <summary>
    /// 得到平台之间的相关点
    /// </summary>
    /// <returns>The sta and end poi.</returns>
    /// <param name="locState">Loc state.</param>
    /// <param name="oth">Oth.</param>
    public   void SetPlatformRelationPos(ILocationState locState,Platform oth)
    {
        locState.curStaPoi = locState.ownerPla.start.CubePos.y;
        locState.curEndPoi = locState.ownerPla.end.CubePos.y;
        // Height is the negated x, because a smaller x is higher when gravity points right; cube x
        // = 3 gives height -3.
        locState.curHei = -locState.ownerPla.start.CubePos.x;

        locState.othStaPoi = oth.start.CubePos.y;
        locState.othEndPoi = oth.end.CubePos.y;
        locState.othHei = -oth.start.CubePos.x;
    }

    /// <summary>
    /// 方块比较
    /// </summary>
    /// <returns>The cube compare result.</returns>
    /// <param name="self">Self.</param>
    /// <param name="other">Other.</param>
    public   int GetCubeCompareResult(Vector2 self, Vector2 other)
    {
        
        // Platforms run along y under this gravity, so cubes are ordered by y alone and x is
        // ignored.
        return self.y.CompareTo(other.y);
    }

    /// <summary>
    /// 判断方块是否是相连的
    /// </summary>
    /// <returns>The close cubes.</returns>
    /// <param name="cur">Current.</param>
    /// <param name="next">Next.</param>
    public   bool IsCloseCubes(Vector2 cur, Vector2 next)
    {
        // Two cubes are joined only on the same column (x within 0.05) and at most one cell apart
        // on y; the 1.05 and 0.05 margins absorb float drift in transform positions.
        if (Mathf.Abs(cur.y - next.y) < 1.05f && Mathf.Abs(cur.x - next.x) < 0.05f)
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
    public   void UpdateBothEnds(Platform pla, Cube cube,ref float maxVal,ref float minVal)
    {
        Vector2 pos = cube.transform.position;

        // The cube with the largest y becomes end and the one with the smallest y becomes start,
        // so callers must seed maxVal low and minVal high before the first call.
        if (pos.y > maxVal)
        {
            pla.end = cube;
            maxVal = pos.y;
        }

        if (pos.y < minVal)
        {
            pla.start = cube;
            minVal = pos.y;
        }
    }

    public   Vector2 GetAboveGridPos(Vector2 gridPos)
    {
        // Above is x - 1 and below is x + 1, matching UpDir = left and DownDir = right.
        return new Vector2(gridPos.x - 1, gridPos.y);
    }

    public   Vector2 GetBelowGridPos(Vector2 gridPos)
    {
        return new Vector2(gridPos.x + 1, gridPos.y);
    }

    public   Vector2[] GetFixedStartAndEnd(Vector2 sta,Vector2 end)
    {
        Vector2 newSta=new Vector2(sta.x + 1, sta.y);
        Vector2 newEnd=new Vector2(end.x + 1, end.y);

        // The returned array is a shared field that is overwritten on every call, so callers must
        // copy the values before calling again.
        fixBothEnds[0] = newSta;
        fixBothEnds[1] = newEnd;
        return fixBothEnds;
    }

    public   float[] GetPlasHeight(Platform cur,Platform oth)
    {
        // Heights come from JumpPos.x, negated as in SetPlatformRelationPos; the returned array is
        // reused across calls.
        float curHei=-cur.start.JumpPos.x;
        float othHei =-oth.start.JumpPos.x;

        plasHei[0] = curHei;
        plasHei[1] = othHei;
        return plasHei;
    }

    public   PlayerPosInfo GetPlayerPosState(Vector2 playerPos,Vector2 lstPos)
    {
        // A new PlayerPosInfo is built only when y changed. If the first call has equal y, ppi is
        // still the struct's default, with no belowCube.
        if (!lstPos.y.Equals(playerPos.y))
        {
            ppi = new PlayerPosInfo();
            ppi.isChangeGrid = true;

            // The cell looked up is x + 1, which is the below direction under this gravity.
            Vector2 beLowPos = new Vector2(playerPos.x + 1, playerPos.y);
            Cube belowCube = (Cube)LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(beLowPos);
            if (belowCube!=null)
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
    public   Vector2 GetRelativeLoc(Vector2 cur, Vector2 next)
    {
        // Only the y components are kept, because y is the along-platform axis here.
        return new Vector2(cur.y, next.y);
    }

    /// <summary>
    /// 得到当前的移动操作方式
    /// </summary>
    /// <returns>The type of the move.</returns>
    /// <param name="cur">Current.</param>
    /// <param name="next">Next.</param>
    public   GlobalConfig.MoveType GetMoveType(Vector2 cur,Vector2 next)
    {
        GlobalConfig.MoveType moveType = GlobalConfig.MoveType.Line;
        // Both points are passed through IntV2 first, so small float offsets do not turn a level
        // move into a jump.
        cur=CustomExtension.IntV2(cur);
        next=CustomExtension.IntV2(next);

       

        if (cur.x == next.x)
        {
            moveType = GlobalConfig.MoveType.Line;
        }
        else if (cur.x < next.x)
        {
            // A larger x is lower under rightward gravity, so moving to a larger x counts as
            // jumping down.
            moveType = GlobalConfig.MoveType.JumpDown;
        }
        else if (cur.x > next.x)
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
    public CurveInfo GetCurvePoint(Vector2 start,Vector2 end)
    {
        CurveInfo curveInfo;
        curveInfo=new CurveInfo();


        Vector2 curvePoint;
        int hroDis = (int)Mathf.Abs(start.x-end.x);
        int verDis = (int)Mathf.Abs(start.y-end.y);
        float facOne=GlobalConfig.factor1;
        float facTwo = GlobalConfig.factor2;
        // Under this gravity verDis (y) is the distance along the platform; one cell of it
        // switches to factor3, or to factor4 when the height gap is past the threshold.
        if (verDis==1)
        {
            facTwo=GlobalConfig.factor3;
            if (hroDis> GlobalConfig.threshold)
            {
                facTwo=GlobalConfig.factor4;
            }
        }
        float length = verDis*facOne+ hroDis*facTwo;

        // When the points are only one cell apart along y, the control point is placed at the
        // corner on the lower (larger x) side; otherwise the midpoint is used.
        if (verDis<1.1f)
        {
            if (end.x>start.x)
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

        // The control point is lifted by length along -x, which is up. For example, with factor1 =
        // 1, factor2 = 0.5, verDis 3 and hroDis 2, it moves 4 to the left.
        curvePoint = new Vector2(curvePoint.x -length, curvePoint.y);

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
    public Vector2 GetLeftOffsetPoint(Vector2 point1,Vector2 point2)
    {
        // The point takes point2's x, with its y one cell past point1 toward LeftDir (down).
        return new Vector2(point2.x, point1.y - 1);
    }

    /// <summary>
    /// 得到右侧的点
    /// </summary>
    /// <returns>The point1.</returns>
    /// <param name="point1">Point1.</param>
    /// <param name="point2">Point2.</param>
    public Vector2 GetRightOffsetPoint(Vector2 point1, Vector2 point2)
    {
        return new Vector2(point2.x, point1.y + 1);
    }

    /// <summary>
    /// 玩家位置
    /// </summary>
    /// <returns>The location.</returns>
    /// <param name="playerPos">Player position.</param>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    public GlobalConfig.PlayerLoc WhereIsThePlayer(Vector2 playerPos,Vector2 startPoint,Vector2 endPoint)
    {
        GlobalConfig.PlayerLoc playerLoc = GlobalConfig.PlayerLoc.UnKnow;

        // Start is the smaller y and end the larger, so at or below start is Left, at or above end
        // is Right, and strictly between is Middle.
        if (playerPos.y<= startPoint.y)
        {
            playerLoc=GlobalConfig.PlayerLoc.Left;
        }
        else if (playerPos.y>=endPoint.y)
        {
            playerLoc = GlobalConfig.PlayerLoc.Right;
        }
        else if (playerPos.y>startPoint.y&&playerPos.y<endPoint.y)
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
        // Both distances are positive while the player is between start and end; a negative value
        // means the player is past that end. The array is reused across calls.
        toEndsDis[0] = playerPos.y-startPoint.y;
        toEndsDis[1] = endPoint.y-playerPos.y;
        return toEndsDis;
    }

    /// <summary>
    /// 得到额外点
    /// </summary>
    /// <returns>The extra point4 jump.</returns>
    /// <param name="sta">Sta.</param>
    /// <param name="end">End.</param>
    public Vector2 GetExtraPoint4Jump(Vector2 sta,Vector2 end)
    {
        Vector2 exPoint = (end - sta) * 0.5f + sta;

        // The point is the midpoint shifted half a cell to -x, which is upward under this gravity.
        return new Vector2(exPoint.x-0.5f, exPoint.y);
    }

    public bool IsOneLine(Vector2 sta,Vector2 end)
    {
        // The two points are on one line when they share a column; gravity is along x, so a shared
        // x means the same height.
        if (Mathf.Abs(sta.x - end.x) < 0.05f)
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
        Vector2 block = new Vector2(playerPos.x,playerPos.y+1);
        Vector2 lBlock = new Vector2(playerPos.x+1, playerPos.y+1);

        Vector2 block1 = new Vector2(playerPos.x, playerPos.y - 1);
        Vector2 lBlock1 = new Vector2(playerPos.x+1, playerPos.y - 1);

        // Clockwise needs the cells at y + 1 and x + 1, y + 1 to be free, and anticlockwise the
        // matching cells at y - 1. Both wins when all four are free; otherwise the result is
        // Staty.
        bool isRotate = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(block);
        bool isLRotate = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(lBlock);

        bool isRotate1 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(block1);
        bool isLRotate1 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(lBlock1);

        if (isRotate && isLRotate&&isRotate1&&isLRotate1)
        {
            return GlobalConfig.RotateDir.Both;
        }
        else if (isRotate&&isLRotate)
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
