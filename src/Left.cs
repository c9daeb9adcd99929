/*
 * Handles gravity pointing toward negative x: the player's left is +y, right is -y and up is +x.
 * It mirrors the Down state with the axes swapped, so platforms run along y, height is x, and a
 * platform's start is its highest-y cube. Positions along a platform are negated y values, so they
 * grow from start to end the way x does under Down. Each returned array has its own field, but a
 * later call to the same method still overwrites it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Left : GravityState {
    private List<Platform> mPlatformList = new List<Platform>();

    #region implements

    PlayerPosInfo ppi;

    Vector2[] vecDataArr = new Vector2[2];
    Vector2[] fixBothEnds = new Vector2[2];

    float[] plasHei = new float[2];
    float[] toEndsDis = new float[2];

    public Vector2 LeftDir
    {
        get { return Vector2.up; }
    }

    public Vector2 RightDir
    {
        get { return Vector2.down; }
    }

    public Vector2 DownDir
    {
        get { return Vector2.left; }
    }

    public Vector2 UpDir { get { return Vector2.right; } }

    public List<Platform> platformList { get { return mPlatformList; } }

    public Vector2 GetSituJumpPoi(Vector2 hitPoint, Vector2 playerPos, Vector2 endPos) {
        Vector2 sitGrid;
        // Offsets the point 0.2 from the hit point toward the player along y, at the end's x.
        if (playerPos.y >= endPos.y) {
            sitGrid = new Vector2(endPos.x, hitPoint.y + 0.2f);
        } else {
            sitGrid = new Vector2(endPos.x, hitPoint.y - 0.2f);
        }
        return sitGrid;
    }

    public Vector2 GetJumpPos(Vector2 pos) {
        // One cell up under this gravity means x + 1.
        return new Vector2(pos.x + 1, pos.y);
    }


	public void SetPlatformRelationPos(ILocationState locState, Platform oth)
	{
        // Negating y makes start, the highest cube, the smallest position: cubes at y 4 and y 1
        // give -4 and -1.
        locState.curStaPoi = -locState.ownerPla.start.CubePos.y;
        locState.curEndPoi = -locState.ownerPla.end.CubePos.y;
        locState.curHei = locState.ownerPla.start.CubePos.x;

        locState.othStaPoi = -oth.start.CubePos.y;
        locState.othEndPoi = -oth.end.CubePos.y;
        locState.othHei = oth.start.CubePos.x;
    }

    public int GetCubeCompareResult(Vector2 self, Vector2 other) {
        // Compares by ascending y, so the lowest cube, the platform's end, comes first.
        return self.y.CompareTo(other.y);
    }

    public bool IsCloseCubes(Vector2 cur, Vector2 next) {
        // Accepts cubes one row apart in the same column, with slack for float error.
        if (Mathf.Abs(cur.y - next.y) < 1.05f && Mathf.Abs(cur.x - next.x) < 0.05f) {
            return true;
        }
        return false;
    }

	public void UpdateBothEnds(Platform pla, Cube cube, ref float maxVal, ref float minVal)
	{
		Vector2 curPos = cube.transform.position;
		// The largest y becomes start and the smallest becomes end, the reverse of Down.
		if(curPos.y > maxVal)
		{
			pla.start = cube;
			maxVal = curPos.y;
		}
		if(curPos.y < minVal)
		{
			pla.end = cube;
			minVal = curPos.y;
		}
	}


	public Vector2 GetAboveGridPos(Vector2 gridPos)
	{
		return new Vector2(gridPos.x + 1, gridPos.y);
	}

	public Vector2 GetBelowGridPos(Vector2 gridPos)
	{
		return new Vector2(gridPos.x - 1, gridPos.y);
	}

	public Vector2[] GetFixedStartAndEnd(Vector2 sta, Vector2 end)
	{
		// Foot points sit one cell toward -x.
		Vector2 newSta = new Vector2(sta.x - 1, sta.y);
		Vector2 newEnd = new Vector2(end.x - 1, end.y);

		fixBothEnds[0] = newSta;
		fixBothEnds[1] = newEnd;

		return fixBothEnds;
	}

	public float[] GetPlasHeight(Platform cur, Platform oth)
	{
		// Heights are the x values of each start cube's JumpPos.
		float plaCurHei = cur.start.JumpPos.x;
		float plaOthHei = oth.start.JumpPos.x;
		plasHei[0] = plaCurHei;
		plasHei[1] = plaOthHei;

		return plasHei;
	}

    public PlayerPosInfo GetPlayerPosState(Vector2 playerPos, Vector2 lstPos) {
        // The grid cell changes when y changes, and the cell below is at x - 1.
        if (!lstPos.y.Equals(playerPos.y)) {
            ppi = new PlayerPosInfo();
            ppi.isChangeGrid = true;
            Vector2 belowPos = new Vector2(playerPos.x - 1, playerPos.y);
            Cube belowCube = (Cube)LevelLifeTime.Instance.levelCtrl.gridInfo.GetGridInfo(belowPos);
            if (belowCube != null) {
                ppi.belowCube = belowCube;
                ppi.isChangeGrid = true;
            }
            return ppi;
        } else {
            ppi.isChangeGrid = false;
            return ppi;
        }
    }

    public Vector2 GetRelativeLoc(Vector2 cur, Vector2 next) {
        // Returns negated y values, matching the positions set by SetPlatformRelationPos.
        return new Vector2(-cur.y, -next.y);
    }

    public GlobalConfig.MoveType GetMoveType(Vector2 cur, Vector2 next) {
        GlobalConfig.MoveType moveType = GlobalConfig.MoveType.Line;
        cur = CustomExtension.IntV2(cur);
        next = CustomExtension.IntV2(next);

        // After IntV2, a larger x is higher: moving from x 3 to x 1 is JumpDown.
        if (cur.x == next.x) {
            moveType = GlobalConfig.MoveType.Line;
        } else if (cur.x > next.x) {
            moveType = GlobalConfig.MoveType.JumpDown;
        } else if (cur.x < next.x) {
            moveType = GlobalConfig.MoveType.JumpUp;
        }
        return moveType;
    }

    public CurveInfo GetCurvePoint(Vector2 start, Vector2 end) {
        CurveInfo curveInfo = new CurveInfo();
        Vector2 curvePoint;
        int disX = (int)Mathf.Abs(start.x - end.x);
        int disY = (int)Mathf.Abs(start.y - end.y);
        float facOne = GlobalConfig.factor1;
        float facTwo = GlobalConfig.factor2;
        // Uses the same weights as Down with the axes swapped: a one-row hop in y uses factor3, or
        // factor4 once the x gap passes threshold.
        if (disY == 1) {
            facTwo = GlobalConfig.factor3;
            if (disX > GlobalConfig.threshold) {
                facTwo = GlobalConfig.factor4;
            }
        }
        float dis = disY * facOne + disX * facTwo;
        // A hop of at most one row uses the corner: rising in x gives (end.x, start.y) and falling
        // gives (start.x, end.y). Wider hops use the midpoint.
        if (disY < 1.1f) {
            if (end.x > start.x) {
                curvePoint = new Vector2(end.x, start.y);
            } else {
                curvePoint = new Vector2(start.x, end.y);
            }
        } else {
            curvePoint = start + (end - start) * 0.5f;
        }
        // Raises the point by dis along +x.
        curvePoint = new Vector2(curvePoint.x + dis, curvePoint.y);
        curveInfo.curvePoint = curvePoint;
        // horDis is set from disX, the gap along x.
        curveInfo.horDis = disX;
        return curveInfo;
    }

    public Vector2 GetLeftOffsetPoint(Vector2 point1, Vector2 point2)
	{
        // Returns the point one cell toward the player's left (+y) from point1, at point2's x;
        // GetRightOffsetPoint steps to -y instead.
        return new Vector2(point2.x, point1.y + 1);
    }

    public Vector2 GetRightOffsetPoint(Vector2 point1, Vector2 point2)
	{
        return new Vector2(point2.x, point1.y - 1);
    }

    public GlobalConfig.PlayerLoc WhereIsThePlayer(Vector2 playerPos, Vector2 startPoint, Vector2 endPoint) {
        GlobalConfig.PlayerLoc loc = GlobalConfig.PlayerLoc.UnKnow;
        // Start is the high-y end, so a player at or above start is Left and at or below end is
        // Right.
        if (playerPos.y >= startPoint.y) {
            loc = GlobalConfig.PlayerLoc.Left;
        } else if (playerPos.y <= endPoint.y) {
            loc = GlobalConfig.PlayerLoc.Right;
        } else if (playerPos.y < startPoint.y && playerPos.y > endPoint.y) {
            loc = GlobalConfig.PlayerLoc.Middle;
        }
        return loc;
    }

    public float[] PlayerToEndsDis(Vector2 playerPos, Vector2 startPoint, Vector2 endPoint) {
        // These are signed distances along -y; a value goes negative when the player is past that
        // end.
        float startToPlayerDis = startPoint.y - playerPos.y;
        float playerToEndDis = playerPos.y - endPoint.y;

        toEndsDis[0] = startToPlayerDis;
        toEndsDis[1] = playerToEndDis;

        return toEndsDis;
    }

    public Vector2 GetExtraPoint4Jump(Vector2 sta, Vector2 end) {
        Vector2 extraPoint = (end - sta) * 0.5f + sta;
        // Takes the midpoint of the jump and raises it half a cell along +x.
        return new Vector2(extraPoint.x + 0.5f, extraPoint.y);
    }

    // 查询是否是同一直线上的点临近点
    public bool IsOneLine(Vector2 sta, Vector2 end) {
        // Only x, which is the height here, is compared.
        if (Mathf.Abs(sta.x - end.x) < 0.05f) {
            return true;
        }
        return false;
    }

    public GlobalConfig.RotateDir GetRotateDir(Vector2 playerPos) {
        // Cells 1 and 2 are to the player's right (-y), at its height and one cell below; cells 3
        // and 4 are the same on the left (+y).
        Vector2 checkPos1 = new Vector2(playerPos.x, playerPos.y - 1);
        Vector2 checkPos2 = new Vector2(playerPos.x - 1, playerPos.y - 1);
        Vector2 checkPos3 = new Vector2(playerPos.x, playerPos.y + 1);
        Vector2 checkPos4 = new Vector2(playerPos.x - 1, playerPos.y + 1);
        bool isEmpty1 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(checkPos1);
        bool isEmpty2 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(checkPos2);
        bool isEmpty3 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(checkPos3);
        bool isEmpty4 = !LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(checkPos4);
        // Uses the same decision as Down: all four empty gives Both, an empty right pair gives
        // Clockwise, an empty left pair gives Anticlockwise, and anything else gives Staty.
        if (isEmpty1 && isEmpty2 && isEmpty3 && isEmpty4) {
            return GlobalConfig.RotateDir.Both;
        } else if (isEmpty1 && isEmpty2) {
            return GlobalConfig.RotateDir.Clockwise;
        } else if (isEmpty3 && isEmpty4) {
            return GlobalConfig.RotateDir.Anticlockwise;
        }
        return GlobalConfig.RotateDir.Staty;
    }
    #endregion
}
