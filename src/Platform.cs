/*
 * A platform is a MonoBehaviour that owns a run of Cube children, keeps them in myCubes, and
 * carries the node data the path search uses: root, pathCost and reachPlatformList. InitPla must
 * run before other work; it caches the transform and creates fourteen location states in
 * myAllState, while GetLocState searches only myAbleState. Cube membership changes through
 * AttachCube and CleanCube. Cubes with an occupied cell above them move to myRejectCubes, from
 * which RecallCubes can bring them back before the platform controller regroups them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Platform : MonoBehaviour
{
    public string myName;
    public Cube start;
    public Cube end;
    /// <summary>
    /// Hop count from the start in the current search; RestPathFindingInfo sets it back to 0.
    /// </summary>
    public int pathCost;
    /// <summary>
    /// Parent link in the current search; GetPath follows it back to the start.
    /// </summary>
    public Platform root;
    public Transform slfTra;

    GlobalConfig.Gravity g;
    bool isInit = false;
   	
    public int updateMyCubeExecuteCount = 0;
    #region 寻路
    /// <summary>
    /// Neighbour platforms the search may try to reach from here.
    /// </summary>
    public List<Platform> reachPlatformList = new List<Platform>();
    #endregion
    #region 区域

  
    public List<Cube> myCubes = new List<Cube>();
    /// <summary>
    /// Cubes split off this platform; each has myMonther set to this platform while it is listed.
    /// </summary>
    public List<Cube> myRejectCubes = new List<Cube>();
    public List<Cube> ignoreRaycastCubes = new List<Cube>();

    [SerializeField]
    public List<ILocationState> myAllState = new List<ILocationState>();
    [SerializeField]
    public List<ILocationState> myAbleState = new List<ILocationState>();

    /// <summary>
    /// Reused by GroupCubeList, which clears and refills this same list on every call and returns
    /// it.
    /// </summary>
    List<List<Cube>> groupCubeLst = new List<List<Cube>>();
 

    #endregion

    #region Method

    public void ReCreatePlatform(List<Cube> data)
    {
        // Initialises on first use, moves the platform to the first cube, reparents all cubes and
        // rebuilds myCubes from the children; data must not be empty.
        if (!isInit)
        {
            InitPla();
        }
        slfTra.position = data[0].transform.position;
        for (int i = 0; i < data.Count; i++)
        {
            data[i].transform.parent = slfTra;
        }
        UpdateMyCube();
        
    }
    public void RejectCubeLogic()
    {
        bool findAnchor = false;
        // For each cube, checks the grid cell above it under the current gravity. An occupied cell
        // marks start and end cubes as ignoreRaycast but keeps them, and rejects any other cube; a
        // free cell clears ignoreRaycast. The reverse loop keeps indices valid while RejectCube
        // removes cubes from myCubes.
        for (int i = myCubes.Count - 1; i >= 0; i--)
        {
            Cube cube = myCubes[i];
            Vector2 abovePos = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetAboveGridPos(cube.CubePos);
            bool isCubeOccupy = LevelLifeTime.Instance.levelCtrl.gridInfo.IsCubeOccupy(abovePos);
            if (isCubeOccupy)
            {
                if (cube.Equals(start) || cube.Equals(end))
                {
                    cube.ignoreRaycast = true;
                }
                else if (!cube.Equals(start) && !cube.Equals(end))
                {
                    RejectCube(cube);
                    findAnchor = true;
                    cube.ignoreRaycast = true;
                }

            }
            else
            {
                cube.ignoreRaycast = false;
            }


        }
        List<List<Cube>> groups = null;
        if (findAnchor)
        {
            // Regroups only if a cube was rejected; every group after the first is also put on the
            // reject list with this platform as myMonther.
            groups = LevelLifeTime.Instance.levelCtrl.plaControl.ReGroupAndCreatePla(this);
        }
        if (groups != null)
        {
            for (int i = 1; i < groups.Count; i++)
            {
                List<Cube> group = groups[i];
                for (int j = 0; j < group.Count; j++)
                {
                    Cube c = group[j];
                    c.myMonther = this;
                    myRejectCubes.Add(c);
                }
            }
        }
      


    }
    public void RejectCube(Cube c)
    {
        // Only owned cubes are rejected, and a cube already on the reject list is not added twice.
        if (myCubes.Contains(c))
        {
            CleanCube(c);
            if (!myRejectCubes.Contains(c))
            {
                c.myMonther = this;
                myRejectCubes.Add(c);
            }
            return;
        }
        Debug.LogWarning("剔除一个不在Platform控制下的Cube？" + gameObject.name);
    }
    public void RecallCubes()
    {
        // Walks the reject list backwards. A rejected cube that now belongs to another platform
        // pulls every cube of that platform into this one, dropping any of them that are also on
        // the reject list, and that platform is cleaned up. A cube with no owner is attached
        // directly, and the whole platform is regrouped at the end.
        for (int i = myRejectCubes.Count - 1; i >= 0; i--)
        {
            Cube c = myRejectCubes[i];
            myRejectCubes.Remove(c);
            c.myMonther = null;
            Platform p = c.onwerPlatform;
            if (p != null)
            {
                for (int j = p.myCubes.Count - 1; j >= 0; j--)
                {
                    Cube bye = p.myCubes[j];
                    if (myRejectCubes.Contains(bye))
                    {
                        myRejectCubes.Remove(bye);
                        i--;
                        c.myMonther = null;
                    }
                    p.CleanCube(bye);
                    // AttachCube only accepts a cube whose onwerPlatform is null, so each cube is
                    // cleaned first.
                    AttachCube(bye);

                }


                LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpPla(p);
            }
            else
            {
                AttachCube(c);
            }

        }



        LevelLifeTime.Instance.levelCtrl.plaControl.ReGroupAndCreatePla(this);
    }
    public List<List<Cube>> GroupCubeList()
    {
        // Sorts with Cube's own ordering, then splits the cubes into runs of adjacent cubes under
        // the current gravity; the last cube closes the final group. For example, sorted A,B,C
        // where A-B are close and B-C are not gives [A,B] and [C]. With no cubes the result is
        // empty.
        myCubes.Sort();
        groupCubeLst.Clear();
        List<Cube> group = new List<Cube>();
        for (int i = 0; i < myCubes.Count; i++)
        {
            Cube c = myCubes[i];
            Cube next = null;
            if ((i + 1) < myCubes.Count)
            {
                next = myCubes[i + 1];
            }

            if (next == null)
            {
                group.Add(c);
                groupCubeLst.Add(group);
                break;
            }

            if (LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.IsCloseCubes(c.CubeTrans.position, next.CubeTrans.position))
            {
                group.Add(c);
            }
            else
            {
                group.Add(c);
                groupCubeLst.Add(group);
                group = new List<Cube>();
            }

        }



        return groupCubeLst;
    }
    public void InitPla()
    {
        // This guard creates the location states only once; a second run of InitState would append
        // duplicates to myAllState.
        if (isInit)
        {
            return;
        }
        myName = gameObject.name;
        slfTra = transform;
        root = null;
        InitState();
        isInit = true;
    }
    public ILocationState GetLocState(Platform target)
    {
        // Returns the first able state whose reach list contains target, or null; only myAbleState
        // is searched.
        for (int i = 0; i < myAbleState.Count; i++)
        {
            ILocationState ils = myAbleState[i];
            if (ils.reachPlatformList.Contains(target))
            {
                return ils;
            }
        }
        return null;
    }
    public bool CalLocState(Platform other)
    {
        // True as soon as any state in myAllState reports a connection to other.
        for (int i = 0; i < myAllState.Count; i++)
        {
            ILocationState ils = myAllState[i];
            if (ils.IsPlatformsConnected(other))
            {
                return true;
            }
        }
        return false;
    }
   
    public void Reset()
    {
        // Detaches child transforms, clears the ends and root, and cleans every cube. The loop
        // runs backwards because CleanCube removes from myCubes, and the search data is reset
        // last.
        slfTra.DetachChildren();
        start = null;
        end = null;
        root = null;
        for (int i = myCubes.Count - 1; i >= 0; i--)
        {
            CleanCube(myCubes[i]);
        }
        RestPathFindingInfo();


    }
    public void RestPathFindingInfo()
    {
        // Resets every state, then empties the able states, the reach list and the cost, so this
        // data must be rebuilt before the next search.
        for (int i = 0; i < myAllState.Count; i++)
        {
            ILocationState ils = myAllState[i];
            ils.ResetState();
        }
        myAbleState.Clear();
        reachPlatformList.Clear();
        pathCost = 0;

    }



    #region ConnectController
    
    public void CleanCube(Cube c)
    {
        // Uses Unity's object truth test, so a destroyed cube is treated like null and is only
        // logged.
        if (c)
        {
            c.Clean();
            myCubes.Remove(c);
        }
        else
        {
            Debug.LogWarning("CleanCube=null" + c);
        }
    }

    public void AttachCube(Cube cube)
    {
        // A cube still owned by a platform is refused with a warning. A cube already in myCubes is
        // only logged, and its owner and parent are still set.
        if (cube.onwerPlatform != null)
        {
            Debug.LogWarning(cube + "先执行【CleanCube()】后，在加入" + cube.onwerPlatform);
            return;
        }
        if (!myCubes.Contains(cube))
        {
            myCubes.Add(cube);
        }
        else
        {
            Debug.LogWarning("为什么会找到一个已经加入Platform的Cube");
        }
        cube.onwerPlatform = this;
        cube.Trans.parent = slfTra;
    }
    #endregion
    //更新两端的信息
    public void UpdateStartAndEnd()
    {
        // Both bounds start at opposite infinities and are passed by reference to the gravity
        // state for each cube.
        float staPoint = float.NegativeInfinity;
        float endPoint = float.PositiveInfinity;
        for (int i = 0; i < myCubes.Count; i++)
        {
            Cube c = myCubes[i];
            LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.UpdateBothEnds(this, c, ref staPoint, ref endPoint);
        }

    }
   
   
    public void UpdateMyCube()
    {

        // Rebuilds myCubes from the child transforms, claiming each Cube for this platform and
        // updating both ends as UpdateStartAndEnd does; children without a Cube are logged and
        // skipped.
        float staPoint = float.NegativeInfinity;
        float endPoint = float.PositiveInfinity;
        myCubes.Clear();
        for (int i = 0; i < slfTra.childCount; i++)
        {
            Transform t = slfTra.GetChild(i);
            Cube c = t.GetComponent<Cube>();
            if (c == null)
            {
                Debug.LogError("Platform 的子节点应该只有 Cube");
                continue;
            }
            c.onwerPlatform = this;
            LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.UpdateBothEnds(this, c, ref staPoint, ref endPoint);
            if (!myCubes.Contains(c))
            {
                myCubes.Add(c);
            }
            else
            {
                Debug.LogWarning("为什么会找到一个已经加入Platform的Cube");
            }
        }
    }
    //平台位置连接状态初始化
    void InitState()
    {
        // Fourteen states, one for each PlatformControl type and each bound to this platform;
        // their order in myAllState is the order in which CalLocState tests them.
        ILocationState lbl = new PlatformControl.LeftBottom(this);
        ILocationState rbl = new PlatformControl.RightBottom(this);
        ILocationState ltl = new PlatformControl.LeftTop(this);
        ILocationState rtl = new PlatformControl.RightTop(this);

        ILocationState ul = new PlatformControl.Up(this);
        ILocationState dl = new PlatformControl.Down(this);

        ILocationState ulol = new PlatformControl.UpLeftOverlap(this);
        ILocationState urol = new PlatformControl.UpRightOverlap(this);
        ILocationState dlol = new PlatformControl.DownLeftOverlap(this);
        ILocationState drol = new PlatformControl.DownRightOverlap(this);

        ILocationState lbol = new PlatformControl.LeftBottomOverlap(this);
        ILocationState rbol = new PlatformControl.RightBottomOverlap(this);
        ILocationState ltol = new PlatformControl.LeftTopOverlap(this);
        ILocationState rtol = new PlatformControl.RightTopOverlap(this);
        
        myAllState.Add(lbl);
        myAllState.Add(rbl);
        myAllState.Add(ltl);
        myAllState.Add(rtl);
        myAllState.Add(ul);
        myAllState.Add(dl);
        myAllState.Add(ulol);
        myAllState.Add(urol);
        myAllState.Add(dlol);
        myAllState.Add(drol);
        myAllState.Add(lbol);
        myAllState.Add(rbol);
        myAllState.Add(ltol);
        myAllState.Add(rtol);
    }
    #endregion
}
