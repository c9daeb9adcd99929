/*
 * Finds a route for the character from its current platform to the platform under its target cube,
 * and hands it to the path controller as a list of waypoints. Finding first resets the per-search
 * state. ReversePath then walks the platform reach graph depth first and records every complete
 * platform chain in ablePathDic. While walking, CheckReachable casts along each jump arc and
 * stores which of the two arcs of an Up or Down link is open in that state's twoWaysDic.
 * GetOptimalPath later reads those flags to turn each chain into points, and the chain whose
 * points give the shortest walked distance from the player wins.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Utility;

[Serializable]
public class PathFinding
{
    public PathControl pathControl;
    /// <summary>
    /// Complete platform chains from the start platform to the terminal, keyed 0, 1, 2 in the order
    /// found. Keys stay contiguous because pathCount is only reset alongside Clear, which lets
    /// GetTargetFromExistPath index them with its loop counter.
    /// </summary>
    public Dictionary<int,List<Platform>> ablePathDic = new Dictionary<int, List<Platform>>();
    [SerializeField]
    public List<Vector2> tmpAblePath = new List<Vector2>();
    [SerializeField]
    public List<List<Vector2>> optimalPathLst = new List<List<Vector2>>();
    /// <summary>
    /// Scratch list for the two candidate distances compared in IsJumpToRight.
    /// </summary>
    public List<Vector2> lst4CalDis = new List<Vector2>();
    CharacterControl cc;
    /// <summary>
    /// Next key to use in ablePathDic.
    /// </summary>
    int pathCount;
    CalAssistant mCalAss = new CalAssistant();      
    List<Platform> tmpLst = new List<Platform>();
    /// <summary>
    /// Platforms already expanded by ReversePath in this search; such a platform is skipped unless
    /// a recorded chain passes through it.
    /// </summary>
    List<Platform> rejectLst = new List<Platform>();

    /// <summary>
    /// CheckTwoWaysCase refills and returns this same array on every call, so its result must be
    /// read before the next call.
    /// </summary>
    bool[] twoWaysIgn = new bool[2];       
    /// <summary>
    /// Return buffer reused by GetNextNotDownPair, with the same read-before-next-call rule.
    /// </summary>
    Platform[] nextNotDownPair = new Platform[2];
    /// <summary>
    /// Holds the connected points last fetched in IsJumpToRight.
    /// </summary>
    Vector2[] points = new Vector2[5];
    float[] playerToEndsDis = new float[2];

    /// <summary>
    /// Static, so it is shared by every PathFinding; each reset sets it back to false.
    /// </summary>
    public static bool jumpInPlace = false;
    //============================================================
    public PathFinding(CharacterControl cc)
    {
        this.cc = cc;
        // cc.pathControl must already be set when this runs; the reference is taken once.
        this.pathControl = cc.pathControl;
    }

    //------------------------------------------------------------
    public CalAssistant CalAss
    {
        get { return mCalAss; }
    }
    //------------------------------------------------------------

    public bool Finding()
    {
        // The reset must come first: it picks cc.to from the hit cube and clears the root links
        // and costs that ReversePath relies on.
        ResetPathValue();
        ReversePath(cc.myPla, cc.to);
        if(ablePathDic.Count == 0)
        {
            cc.CanNotReach(cc.endPos);
            return false;
        }

        // Only reached with at least one chain, so GetOptimalPath returns a non-null list here.
        pathControl.InitPathInfo(GetOptimalPath());
        pathControl.PathMove();
        return true;
    }
    //------------------------------------------------------------
    public bool IsMyRight(float tarX)
    {
        // Ties count as right: a target at exactly the player's x returns true.
        if (cc.PlayerPos.x <= tarX)
        {
            return true;
        }
        return false;
    }
    //------------------------------------------------------------

    public void ResetPathValue()
    {
        rejectLst.Clear();
        jumpInPlace = false;
        // The terminal is derived again on every search; with no hit cube it stays null.
        cc.to = null;
        if (cc.myHitCube != null)
        {
            cc.to = cc.myHitCube.onwerPlatform;
        }

        // Clearing both roots stops GetPath from following links left by an earlier search past
        // the start or terminal platform.
        if (cc.to != null)
        {
            cc.to.root = null;
        }

        if (cc.myPla != null)
        {
            cc.myPla.root = null;
        }
        ablePathDic.Clear();
        pathCount = 0;
        optimalPathLst.Clear();           
        // Runs the platform controller's cost reset before the next ReversePath compares pathCost
        // values.
        LevelLifeTime.Instance.levelCtrl.plaControl.ResetPlatformCost();            
    }
    //------------------------------------------------------------
    private List<Platform> GetTargetFromExistPath(Platform target)
    {
        // Returns the first recorded chain that contains target, or null; this relies on keys
        // running from 0 to Count-1.
        for (int i = 0; i < ablePathDic.Count; i++)
        {
            if (ablePathDic[i].Contains(target))
            {
                return ablePathDic[i];
            }
        }
        return null;
    }
    //------------------------------------------------------------
    private bool IsJumpToRight(List<Platform> pLst, Platform cur, Platform tar, Vector2 playerPos)
    {
        // Chooses the side for a Down hop whose two arcs are both open. It handles three cases:
        // tar is the last platform, a later hop is not Down, or neither holds.
        Platform[] result = GetNextNotDownPair(pLst, tar);
        lst4CalDis.Clear();
        ILocationState ils = null;
        // On the last hop of a Down link, compare going through the left pair and then to endPos
        // with going through the right pair and then to endPos; right wins ties. A last hop that
        // is not Down falls through to false.
        if (pLst.IndexOf(tar) + 1 == pLst.Count)
        {
            ils = cur.GetLocState(tar);
            points = ils.GetConnectedPoints(tar);
            if (ils.myState == GlobalConfig.PlatformLocationState.Down)
            {
                lst4CalDis.Add(points[0]);
                lst4CalDis.Add(points[1]);
                lst4CalDis.Add(cc.endPos);
                float leftDis = CalPathDis(playerPos,lst4CalDis);
                lst4CalDis.Clear();
                lst4CalDis.Add(points[2]);
                lst4CalDis.Add(points[3]);
                lst4CalDis.Add(cc.endPos);
                float rightDis = CalPathDis(playerPos, lst4CalDis);

                if (rightDis <= leftDis)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        //Down 后 Up的 end
        else if (result[0] != null)
        {
            ils = result[0].GetLocState(result[1]);
            points = ils.GetConnectedPoints(result[1]);

            if (playerPos.x <= points[1].x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (result[0] == null && (pLst.IndexOf(tar) + 1) < pLst.Count)
        {

            if (cur.end.JumpPos.x - playerPos.x <= playerPos.x - cur.start.JumpPos.x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
     
        return false;
    }
    //------------------------------------------------------------
    public bool CheckReachable(Platform cur, Platform curRea)
    {
        // Decides whether curRea can be reached from cur. For Up and Down links, points 0-1 form
        // the left arc and 2-3 the right arc, and the link is unreachable only when both are
        // blocked. Every other state has a single arc from point 0 to point 1.
        bool isReachable = true;

        ILocationState ils = cur.GetLocState(curRea);
        if (ils == null)
        {
            ils = cur.GetLocState(curRea);
            Debug.Log("cur: " + cur + " |curRea: " + curRea);
        }
        Vector2[] result = ils.GetConnectedPoints(curRea);
        if (ils.myState == GlobalConfig.PlatformLocationState.Down)
        {
            // The flags are stored inverted, so true means open, in the state's twoWaysDic entry
            // for curRea. GetOptimalPath reads them later, so this must run on every hop of a
            // chain before that chain is converted.
            bool[] ignore = CheckTwoWaysCase(result);
            ((PlatformControl.Down)(ils)).twoWaysDic[curRea][0] = !ignore[0];
            ((PlatformControl.Down)(ils)).twoWaysDic[curRea][1] = !ignore[1];

            if (ignore[0] && ignore[1])
            {
                isReachable = false;
            }
        }
        else if (ils.myState == GlobalConfig.PlatformLocationState.Up)
        {
            bool[] ignore = CheckTwoWaysCase(result);
            ((PlatformControl.Up)(ils)).twoWaysDic[curRea][0] = !ignore[0];
            ((PlatformControl.Up)(ils)).twoWaysDic[curRea][1] = !ignore[1];

            if (ignore[0] && ignore[1])
            {
                isReachable = false;
            }
        }
        else
        {
           // Single-arc states are reachable exactly when HasOther finds nothing on the arc.
           isReachable = !HasOther(result[0],result[1]);
        }
        return isReachable;
       

    }
    //------------------------------------------------------------
    public void ReversePath(Platform cur, Platform terminal)
    {

        // Depth-first search from cur that uses root as the parent link and pathCost as the hop
        // count from the start. Each complete chain it finds is added to ablePathDic, so one call
        // can record several chains.
        Platform aimPla = null;
        rejectLst.Add(cur);
        for (int i = 0; i < cur.reachPlatformList.Count; i++)
        {
            aimPla = cur.reachPlatformList[i];
            // Skip the platform the search came from.
            if (aimPla.Equals(cur.root))
            {
                continue;
            }
            if (!CheckReachable(cur, aimPla))
            {
                continue;
            }

            // The neighbour's cost is already at most cur's cost, so this route does not improve
            // it. If a recorded chain passes through the neighbour, the chain to cur is spliced
            // onto that chain's tail from the neighbour onward. For example, chain A,B with hop B
            // to D and recorded chain A,C,D,E gives A,B,D,E.
            if ((cur.pathCost + 1) > aimPla.pathCost)
            {
                tmpLst = GetTargetFromExistPath(aimPla);
                //存输入过去的路对象缓存， 下次判断可以直接取这个对象缓存拼接对象路
                if (tmpLst != null)
                {
                    List<Platform> path = GetPath(cur);
                    int ind = tmpLst.IndexOf(aimPla);
                    for (int j = ind; j < tmpLst.Count; j++)
                    {
                        path.Add(tmpLst[j]);
                    }
                    ablePathDic.Add(pathCount++, path);
                    continue;
                }
                else
                {
                    // The neighbour was already expanded and lies on no recorded chain, so it is
                    // skipped to keep the search from looping.
                    if (rejectLst.Contains(aimPla))
                    {
                        continue;
                    }
                }
            }

            // Otherwise claim the neighbour by pointing its root at cur and setting its cost, then
            // record the chain or recurse.
            aimPla.root = cur;
            aimPla.pathCost = cur.pathCost + 1;

            // Reaching the terminal records start..terminal and does not search beyond it.
            if (aimPla.Equals(terminal))
            {
                ablePathDic.Add(pathCount++, GetPath(aimPla));
                continue;
            }
            ReversePath(aimPla, terminal);
        }
    }
    //------------------------------------------------------------
    private bool[] CheckTwoWaysCase(Vector2[] reslut)
    {
        // Tests the left arc (points 0 to 1) and the right arc (points 2 to 3) separately; true
        // means blocked.
        bool ignoreFrontIn = HasOther(reslut[0], reslut[1]);
        bool ignoreBackInto = HasOther(reslut[2], reslut[3]);
        twoWaysIgn[0] = ignoreFrontIn;
        twoWaysIgn[1] = ignoreBackInto;

        return twoWaysIgn;
    }
    //------------------------------------------------------------
    public bool HasOther(Vector2 sta, Vector2 end)
    {
        // Returns true when the jump arc from sta to end is blocked. The arc is sampled with
        // GetCurvePoints at 4, sta is put in front, and each consecutive segment is linecast
        // against layers 12 and 13.
        bool result = false;
        // The endpoints are adjusted for the current gravity before probing.
        Vector2[] se = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetFixedStartAndEnd(sta, end);
        Vector2 staFix = se[0];
        Vector2 endFix = se[1];

        // Short casts 0.5 units downward on layers 12, 13 and 14 find the objects under each
        // endpoint.
        RaycastHit2D staHit = Physics2D.Linecast(staFix, new Vector2(staFix.x, staFix.y - 0.5f), 1 << 12 | 1 << 13 | 1 << 14);
        RaycastHit2D endHit = Physics2D.Linecast(endFix, new Vector2(endFix.x, endFix.y - 0.5f), 1 << 12 | 1 << 13 | 1 << 14);

        Transform staTrans = null;
        Transform endTrans = null;
        int staLayer = 0;
        int endLayer = 0;
        try
        {
            staTrans = staHit.transform;
            endTrans = endHit.transform;
            // If either probe hit nothing, this access throws. The exception is logged and the arc
            // test still runs.
            staLayer = staTrans.gameObject.layer;
            endLayer = endTrans.gameObject.layer;
            // These objects sit on layer 0 while the arc is tested, so the surfaces being jumped
            // from and to do not count as obstacles.
            staTrans.gameObject.layer = 0;
            endTrans.gameObject.layer = 0;
        }
        catch (NullReferenceException e)
        {
            //判断平台是否和墙平台产生链接
            Debug.LogError(e);
            Debug.LogError("Exception Level ID:" + Singleton<LevelMgr>.Instance.curLevel.ID);             
            Debug.Log("sta: " + sta + "--->end: " + end);
            Debug.Log("staTras: " + staTrans + "--->endTras: " + endTrans);
        }

        List<Vector2> vList = CalAss.GetCurvePoints(sta, end, 4);
        vList.Insert(0, sta);
        for (int i = 0; i < vList.Count - 1; i++)
        {
            if (IsHitOther(vList[i], vList[i + 1]))
            {
                result = true;
                break;
            }
        }

        // Puts each probed object back on its saved layer.
        if (staTrans != null)
        {
            staTrans.gameObject.layer = staLayer;
        }
        if (endTrans != null)
        {
            endTrans.gameObject.layer = endLayer;
        }

        return result;
    }
    //------------------------------------------------------------
    private bool IsHitOther(Vector2 start, Vector2 end)
    {
        // A hit on layer 12 or 13 blocks the arc; layer 14 is used only by the endpoint probes.
        RaycastHit2D result = Physics2D.Linecast(start, end, 1 << 12 | 1 << 13);
        if (result.collider != null)
        {
            return true;
        }
        return false;
    }
    //------------------------------------------------------------
    public List<Vector2> GetOptimalPath()
    {
        // Converts each chain into waypoints, moving playerPos to the landing point of every hop
        // so that later side choices start from there. It then returns the shortest list, or null
        // when there are no chains.
        if (ablePathDic.Count == 0)
        {
            return null;
        }

        Vector2 playerPos = Vector2.zero;
       
        for (int i = 0; i < ablePathDic.Count; i++)
        {
            List<Platform> pLst = ablePathDic[i];
            playerPos = cc.NormalizingPlayerPos;
            // A fresh list per chain, because optimalPathLst keeps a reference to each one.
            tmpAblePath = new List<Vector2>();
            for (int j = 0; j < pLst.Count - 1; j++)
            {
                Platform cur = pLst[j];
                Platform curRes = pLst[j + 1];

                ILocationState ils = cur.GetLocState(curRes);
                Vector2[] result = ils.GetConnectedPoints(curRes);
                // For Up links the open flags pick the side. When both are open, the player's
                // position relative to the target's jump points decides, and a Middle position
                // goes to the nearer end, left on a tie.
                if (ils.myState == GlobalConfig.PlatformLocationState.Up)
                {
                    bool leftOpen = ((PlatformControl.Up)(ils)).twoWaysDic[curRes][0];
                    bool rightOpen = ((PlatformControl.Up)(ils)).twoWaysDic[curRes][1];

                    if (leftOpen && !rightOpen)
                    {
                        //跳到左边
                        JumpToLeft(result, ref playerPos);
                    }
                    else if (!leftOpen && rightOpen)
                    {
                        //跳到右边
                        JumpToRight(result, ref playerPos);
                    }
                    else if (leftOpen && rightOpen)
                    {
                        GlobalConfig.PlayerLoc pl = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.WhereIsThePlayer(playerPos, curRes.start.JumpPos, curRes.end.JumpPos);
                        if (pl == GlobalConfig.PlayerLoc.Left)
                        {
                            JumpToLeft(result, ref playerPos);
                        }
                        else if (pl == GlobalConfig.PlayerLoc.Right)
                        {
                            JumpToRight(result, ref playerPos);
                        }
                        else if (pl == GlobalConfig.PlayerLoc.Middle)
                        {
                            playerToEndsDis = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.PlayerToEndsDis(playerPos, curRes.start.JumpPos, curRes.end.JumpPos);
                            float l = playerToEndsDis[0];
                            float r = playerToEndsDis[1];
                            if (l <= r)
                            {
                                JumpToLeft(result, ref playerPos);
                            }
                            else
                            {
                                JumpToRight(result, ref playerPos);
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("寻路出现异常，不应该有一条走不通的路，检查递归寻路的逻辑cur:" + cur + "---> tar" + curRes);
                    }
                }
                else if (ils.myState == GlobalConfig.PlatformLocationState.Down)
                {
                    bool leftOpen = ((PlatformControl.Down)(ils)).twoWaysDic[curRes][0];
                    bool rightOpen = ((PlatformControl.Down)(ils)).twoWaysDic[curRes][1];

                    if (leftOpen && !rightOpen)
                    {
                        //跳到左边
                        JumpToLeft(result, ref playerPos);
                    }
                    else if (!leftOpen && rightOpen)
                    {
                        //跳到右边
                        JumpToRight(result, ref playerPos);
                    }
                    else if (leftOpen && rightOpen)
                    {
                        // For Down links with both arcs open, IsJumpToRight decides by looking at
                        // the rest of the chain.
                        if (IsJumpToRight(pLst, cur, curRes, playerPos))
                        {
                            JumpToRight(result, ref playerPos);
                        }
                        else
                        {
                            JumpToLeft(result, ref playerPos);
                        }
                    }
                    else
                    {
                        Debug.Log("寻路出现异常，不应该有一条走不通的路，检查递归寻路的逻辑cur:" + cur + "---> tar" + curRes);
                    }
                }
                else
                {
                    // Single-arc states: AddPathPoint skips points already in the list, unlike the
                    // JumpTo helpers.
                    playerPos = result[1];
                    AddPathPoint(result[0]);
                    AddPathPoint(result[1]);
                }

            }
            // Every chain ends at the character's end position.
            AddPathPoint(cc.endPos);
            optimalPathLst.Add(tmpAblePath);
        }

        //选择最佳路径
        int ind = 0;
        tmpAblePath = optimalPathLst[0];
        // Every chain is measured from the player's current position, where each of them starts.
        playerPos = cc.NormalizingPlayerPos;
        // Distances are truncated to hundredths, so near-equal lengths compare as equal and the
        // tie goes to the list with fewer points. Otherwise the earliest shortest chain is kept.
        float pathDisMin = CalPathDis(playerPos, tmpAblePath);
        for (int j = 1; j < optimalPathLst.Count; j++)
        {
            float d = CalPathDis(playerPos, optimalPathLst[j]);
            if (d < pathDisMin)
            {
                pathDisMin = d;
                tmpAblePath = optimalPathLst[j];
                ind = j;
            }
            else if (d == pathDisMin && optimalPathLst[j].Count < optimalPathLst[ind].Count)
            {
                pathDisMin = d;
                tmpAblePath = optimalPathLst[j];
                ind = j;
            }
        }
   
        return tmpAblePath;
    }
    //------------------------------------------------------------
    private void JumpToLeft(Vector2[] points, ref Vector2 playerPos)
    {
        // The left arc is points 0 and 1; the player lands at points[1].
        tmpAblePath.Add(points[0]);
        tmpAblePath.Add(points[1]);
        playerPos = points[1];
    }
    //------------------------------------------------------------
    private void JumpToRight(Vector2[] points, ref Vector2 playerPos)
    {
        // The right arc is points 2 and 3; the player lands at points[3].
        tmpAblePath.Add(points[2]);
        tmpAblePath.Add(points[3]);
        playerPos = points[3];
    }
    //------------------------------------------------------------
    private List<Platform> GetPath(Platform target)
    {
        // Follows root links from target back to the start, whose root was cleared, then reverses
        // the list to get start..target.
        List<Platform> pPath = new List<Platform>();
        pPath.Add(target);
        while (target.root != null)
        {
            pPath.Add(target.root);
            target = target.root;
        }
        pPath.Reverse();
        return pPath;
    }
    //------------------------------------------------------------
    private float CalPathDis(Vector2 initPos, List<Vector2> path)
    {
        // Sums segment lengths from initPos through each point in order. For example, from (0,0)
        // via (3,4) and (3,6.567) the sum is 5 + 2.567 = 7.567, truncated to 7.56. An empty path
        // gives 0.
        float innerDis = 0;
        for (int i = 0; i < path.Count; i++)
        {
            innerDis += Vector2.Distance(initPos, path[i]);
            initPos = path[i];
        }
        innerDis = (int)(innerDis * 100) / 100f;
        return innerDis;
    }
    //------------------------------------------------------------
    public void AddPathPoint(Vector2 v)
    {
        if (!tmpAblePath.Contains(v))
        {
            tmpAblePath.Add(v);
        }
    }
    //------------------------------------------------------------
    private Platform[] GetNextNotDownPair(List<Platform> pLst, Platform sPla)
    {       
        // Finds the first hop from sPla onward whose state is not Down and returns that pair, or
        // two nulls if there is none. sPla is expected to be in pLst.
        int ind = pLst.IndexOf(sPla);
        nextNotDownPair[0] = null;
        nextNotDownPair[1] = null;
        for (int k = ind; k < pLst.Count-1; k++)
        {
            Platform pla = pLst[k];
            Platform nextPla = pLst[k + 1];
            ILocationState ils = pla.GetLocState(nextPla);
            if (ils.myState != GlobalConfig.PlatformLocationState.Down)
            {
                nextNotDownPair[0] = pla;
                nextNotDownPair[1] = nextPla;
                break;
            }
        }
        return nextNotDownPair;
    }
    //------------------------------------------------------------
    /// <summary>
    /// 判断from和to是否连通
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    public bool IsReachToTarget(Platform from, Platform to)
    {
        // The same platform is treated as connected without searching.
        if (from.Equals(to))
        {
            Debug.LogWarning("不推荐这样使用此方法，推荐：from和to是不同的平台");
            return true;
        }
        // Runs a full search, so ablePathDic, rejectLst, cc.to, roots and costs are overwritten as
        // in Finding, though nothing is handed to the path controller.
        from.root = null;
        to.root = null;
        ResetPathValue();
        ReversePath(from, to);
        if (ablePathDic.Count == 0)
        {
            return false;
        }
        return true;
    }
    //------------------------------------------------------------
}
