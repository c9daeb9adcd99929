/*
 * Builds and maintains the platforms the character moves between, and works out which pairs can
 * reach each other. The platform list is read through the current gravity state each time, so
 * every add, remove and clear acts on that state's list. OnLine caches the character's jump
 * powers, subscribes to the two light-cube events, initialises platforms and links them; OffLine
 * unsubscribes and destroys them. Platform GameObjects are pooled in cachePlaObjs through
 * GetPlatformObj and RecyclePlatform. Linking first refreshes every platform, then tests each pair
 * both ways; the nested location states each test one placement of another platform relative to
 * their owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utility;

[Serializable]
public class PlatformControl : IController
{
    /// <summary>
    /// Horizontal reach copied from the character in OnLine; SetFixedPowerX uses it as the base for
    /// calPar.fixedPowerX.
    /// </summary>
    private float powerX;

    /// <summary>
    /// Vertical reach copied from the character in OnLine; CalPlatformLoc compares the vertical gap
    /// against it directly.
    /// </summary>
    private float powerY;

    public CharacterControl cc;

    /// <summary>
    /// 所有生成的平台
    /// </summary>
    [SerializeField]
    public List<Platform> platformList { get { return LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.platformList; } }

    /// <summary>
    /// 随时待命缓存所有平台物件
    /// </summary>
    public List<GameObject> cachePlaObjs = new List<GameObject>();

    /// <summary>
    /// Scratch parameters shared by all pair tests. SetFixedPowerX writes fixedPowerX just before
    /// each CalLocState and CalPlatformLoc reads it with the position fields, so a value only holds
    /// for the pair currently being tested.
    /// </summary>
    public PlatformLocPar calPar = default(PlatformLocPar);

    public void OnLine()
    {
        // cc must be assigned before its powers are read below, and platforms are initialised
        // before FindPlatformLink so the link pass works on prepared platforms.
        cc = LevelLifeTime.Instance.levelCtrl.characterControl;
        Singleton<EventManager>.Instance.AddEventListener(EventID.LightCubeDiplay, OnLightCubeDiplay);
        Singleton<EventManager>.Instance.AddEventListener(EventID.LightCubeVisible, OnLightCubeInvisible);
        powerX = cc.powerX;
        powerY = cc.powerY;
        InitAllPlatform();
        FindPlatformLink();
    }

    public void OffLine()
    {
        // Removes the same handlers OnLine added. Only platforms in the current list are
        // destroyed; objects already pooled in cachePlaObjs are left untouched.
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.LightCubeDiplay, OnLightCubeDiplay);
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.LightCubeVisible, OnLightCubeInvisible);
        for (int i = 0; i < platformList.Count; i++)
        {
            UnityEngine.Object.Destroy(platformList[i].gameObject);
        }
        platformList.Clear();
    }

    /// <summary>
    /// 获取一个平台物体
    /// </summary>
    /// <returns></returns>
    public GameObject GetPlatformObj()
    {
        // Takes the oldest pooled object first (index 0); with an empty pool a new one is built
        // and named from the live count, e.g. three live platforms give Platform3. The object is
        // not added to platformList here; CreatePlatform does that through AddPlatform.
        GameObject rst = null;
        if (cachePlaObjs.Count != 0)
        {
            rst = cachePlaObjs[0];
            cachePlaObjs.RemoveAt(0);
        }
        else
        {
            rst = new GameObject("Platform" + platformList.Count);
            rst.AddComponent<Platform>();
        }
        // Unity's bool conversion is false for a destroyed object, so a pooled object destroyed
        // elsewhere is returned without InitPlatform being called.
        if (rst)
        {
            InitPlatform(rst.GetComponent<Platform>());
        }
        return rst;
    }

    public void ResetPlatformCost()
    {
        // Zeroes pathCost on every platform in the current gravity state's list.
        for (int i = 0; i < platformList.Count; i++)
        {
            platformList[i].pathCost = 0;
        }
    }

    /// <summary>
    /// 回收生成的平台
    /// </summary>
    public void RecyclePlatform(Platform p)
    {
        // Removal and pooling are independent: a platform missing from the list is still pooled,
        // and a GameObject already in the pool is only warned about, so the pool never holds it
        // twice.
        if (platformList.Contains(p))
        {
            platformList.Remove(p);
        }
        else
        {
            Debug.LogWarning(p + "：不在platformList中？" + platformList);
        }
        if (!cachePlaObjs.Contains(p.gameObject))
        {
            cachePlaObjs.Add(p.gameObject);
        }
        else
        {
            Debug.LogWarning("反复回收？");
        }
    }

    /// <summary>
    /// 清空所有平台(重置方块后调用避免回收检查报错)
    /// </summary>
    public void CleanUpAllPla()
    {
        // Walks backwards because CleanUpPla removes the platform from platformList via
        // RecyclePlatform; a forward loop would skip the element that shifts into the removed
        // slot. Reject and ignore lists are cleared first so CleanUpPla's reject-cube check lets
        // every platform through.
        if (platformList.Count == 0) return;
        for (int i = platformList.Count - 1; i >= 0; i--)
        {
            platformList[i].myRejectCubes.Clear();
            platformList[i].ignoreRaycastCubes.Clear();
            CleanUpPla(platformList[i]);
        }
    }

    /// <summary>
    /// 清空平台
    /// </summary>
    /// <param name="pla"></param>
    public void CleanUpPla(Platform pla)
    {
        // 我有剔除方块，不回收
        if (pla.myRejectCubes.Count > 0)
        {
            // A platform still holding reject cubes stays in platformList and is neither reset nor
            // pooled.
            Debug.LogWarning("我有剔除方块，不回收." + pla + "myCubes Count: " + pla.myCubes.Count);
            return;
        }
        if (pla)
        {
            // Reset runs before RecyclePlatform so the platform enters the pool already cleared.
            pla.Reset();
            RecyclePlatform(pla);
        }
        else
        {
            Debug.LogWarning("Why Clean up a " + pla);
        }
    }

    // 将左右空间大的写在左边作为powerX传给下个平台，不是总是有利于放宽另一个
    private void SetFixedPowerX(Platform cur, Platform oth)
    {
        // 修正后的powerX,当前平台主平台所有pair中state相同（都为下或都为上）
        float[] result = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetPlasHeight(cur, oth);
        // GetPlasHeight yields the left and right space for the pair under the current gravity.
        // Only a larger left space widens the reach: leftSpace 5, rightSpace 2 and powerX 3 give
        // floor((5 - 2 + 1) / 2) + 3 = 5; otherwise fixedPowerX stays at powerX.
        float leftSpace = result[0], rightSpace = result[1];
        calPar.fixedPowerX = powerX;
        if (leftSpace > rightSpace)
        {
            calPar.fixedPowerX = Mathf.Floor((leftSpace - rightSpace + 1) / 2) + powerX;
        }
    }

    public bool CalPlatformLoc()
    {
        // Succeeds when the horizontal gap fits within fixedPowerX (or ignHor skips that check)
        // and either the vertical gap fits within powerY or verCurPos exceeds verOthPos. Example:
        // horPos 2 and 6 with fixedPowerX 5 pass since 4 <= 5; verCurPos 1, verOthPos 4 and powerY
        // 2 then fail, since 3 > 2 and 1 < 4.
        if (Mathf.Abs(calPar.horPos1 - calPar.horPos2) <= calPar.fixedPowerX || calPar.ignHor)
        {
            if (Mathf.Abs(calPar.verOthPos - calPar.verCurPos) <= powerY || calPar.verCurPos > calPar.verOthPos)
            {
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// A platform made of exactly one cube flagged ignoreRaycast is skipped as a target; an empty
    /// platform is not skipped because the count check fails first.
    /// </summary>
    bool IgnoreSinglePla(Platform pla)
    {
        // 忽略此平台
        if (pla.myCubes.Count == 1 && pla.myCubes[0].ignoreRaycast)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Visits each unordered pair once (j starts after i) and tests both directions, so four
    /// platforms give six pairs and up to twelve CalLocState calls. An ignored platform is never
    /// passed as the other platform, but its own relations to others are still computed.
    /// SetFixedPowerX must precede every CalLocState because fixedPowerX depends on the ordered
    /// pair and lives in the shared calPar.
    /// </summary>
    private void ProcessAllPlatformRelations()
    {
        int count = platformList.Count;
        for (int i = 0; i < count; i++)
        {
            Platform cp = platformList[i];
            for (int j = i + 1; j < count; j++)
            {
                var op = platformList[j];
                if (!IgnoreSinglePla(op))
                {
                    SetFixedPowerX(cp, op);
                    cp.CalLocState(op);
                }
                if (!IgnoreSinglePla(cp))
                {
                    SetFixedPowerX(op, cp);
                    op.CalLocState(cp);
                }
            }
        }
    }

    /// <summary>
    /// 计算平台间的联系(涉及计算水平最大距离、比较方块位置、设置平台关系等）
    /// </summary>
    public void FindPlatformLink()
    {
        // UpdatePla must run first: it drops null entries and refreshes the cubes and path info
        // that the pair tests then read.
        UpdatePla();
        ProcessAllPlatformRelations();
    }

    /// <summary>
    /// A platform with cubes left is regrouped through ReGroupAndCreatePla, while an emptied one is
    /// left as is here; links are recomputed in both cases.
    /// </summary>
    public void OnDestryCubeDes(Platform platform)
    {
        if (platform.myCubes.Count > 0)
        {
            ReGroupAndCreatePla(platform);
        }
        FindPlatformLink();
    }

    private void OnLightCubeDiplay(params object[] data)
    {
        // data[0] must be a List<CubeVisible>; cubes already in allCubeList are skipped so each is
        // registered and placed only once before relinking.
        List<CubeVisible> visibleCubes = (List<CubeVisible>)data[0];
        for (int i = 0; i < visibleCubes.Count; i++)
        {
            if (!LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList.Contains(visibleCubes[i]))
            {
                LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList.Add(visibleCubes[i]);
                LevelLifeTime.Instance.levelCtrl.cubeCtrl.PlaceCube(visibleCubes[i].CubeTrans);
            }
        }
        FindPlatformLink();
    }

    private void OnLightCubeInvisible(params object[] data)
    {
        // No membership check here: List.Remove returns false for a cube not in allCubeList, and
        // HideCube still runs for it.
        List<CubeVisible> visibleCubes = (List<CubeVisible>)data[0];
        for (int i = 0; i < visibleCubes.Count; i++)
        {
            LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList.Remove(visibleCubes[i]);
            LevelLifeTime.Instance.levelCtrl.cubeCtrl.HideCube(visibleCubes[i].CubeTrans);
        }
        FindPlatformLink();
    }

    public void InitAllPlatform()
    {
        // Calls InitPla on every platform in the current gravity state's list.
        for (int i = 0; i < platformList.Count; i++)
        {
            InitPlatform(platformList[i]);
        }
    }

    // 平台被销毁中间方块后重新分组
    public List<List<Cube>> ReGroupAndCreatePla(Platform pla)
    {
        // Group 0 stays on pla and each further group gets a new platform, so three groups create
        // two. The extra groups are reparented inside CreatePlatform before pla.UpdateMyCube
        // refreshes the original.
        List<List<Cube>> curCubeLst = pla.GroupCubeList();
        //curCubeLst[0]在当前平台上
        if (curCubeLst.Count > 1)
        { // 中间有不可见方块分裂。。。
            for (int i = 1; i < curCubeLst.Count; i++)
            {
                CreatePlatform(curCubeLst[i]);
            }
        }
        // 更新当前pla
        pla.UpdateMyCube();
        // Returns every group, including the one kept on pla.
        return curCubeLst;
    }

    /// <summary>
    /// 创建平台
    /// </summary>
    public void CreatePlatform(List<Cube> cubeLst)
    {
        // cubeLst must hold at least one cube, since its first cube sets the platform position.
        GameObject go = GetPlatformObj();
        Platform platform = go.GetComponent<Platform>();
        platform.slfTra.position = cubeLst[0].Trans.position;
        // Assigning Transform.parent keeps world positions, so the cubes stay where they are while
        // becoming children of a platform placed on the first cube.
        for (int i = 0; i < cubeLst.Count; i++)
        {
            cubeLst[i].transform.parent = platform.slfTra;
        }
        AddPlatform(platform);
        platform.UpdateMyCube();
    }

    /// <summary>
    /// 初始化平台
    /// </summary>
    public void InitPlatform(Platform p)
    {
        p.InitPla();
    }

    public void Reset()
    {
        // Clears only the current gravity state's list; the platforms are neither destroyed nor
        // pooled.
        platformList.Clear();
    }

    public void AddPlatform(Platform p)
    {
        // A duplicate is only logged, so each platform appears at most once through this path.
        if (!platformList.Contains(p))
        {
            platformList.Add(p);
        }
        else
        {
            Debug.LogWarning(p + " why|已经存在与：" + platformList);
        }
    }

    private void UpdatePla()
    {
        for (int i = 0; i < platformList.Count; i++)
        {
            // Unity's == null also matches destroyed platforms; such entries are removed and i is
            // stepped back so the element shifting into slot i is still checked.
            if (platformList[i] == null)
            {
                Debug.LogError("UpdateAllPlatform应该避免这种情况：" + platformList);
                platformList.RemoveAt(i);
                i--;
                continue;
            }
            platformList[i].RecallCubes();
            platformList[i].RestPathFindingInfo();
            platformList[i].RejectCubeLogic();
        }
    }

    // 平台从左到右分为：LeftTop、LeftBottom、RightTop、RightBottom；从上到下：Up(LeftOverlap、RightOverlap)、Down(LeftOverlap、RightOverlap)
    public class LeftTop : ILocationState
    {
        /// <summary>
        /// State for another platform lying wholly to the left with height not below the owner's;
        /// the constructor only tags myState.
        /// </summary>
        public LeftTop(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.LeftTop;
        }

        /// <summary>
        /// Writes into the inherited result array rather than allocating, so each call overwrites
        /// the previous points: the owner's start and the other's end, the two ends facing each
        /// other.
        /// </summary>
        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            result[0] = ownerPla.start.JumpPos;
            result[1] = oth.end.JumpPos;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            // The gap passed to AssemblePar runs from the other's end to the owner's start, e.g.
            // end 3 and start 6. The geometry test only decides whether ProcessPlasConnectLogic
            // runs; isReach is returned either way, as the base helpers left it.
            InitStateInfo(oth);
            AssemblePar(othEndPoi, curStaPoi);
            if (othHei >= curHei && othEndPoi < curStaPoi)
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

    /// <summary>
    /// Mirror of LeftTop for another platform whose height is not above the owner's; an equal
    /// height satisfies both tests.
    /// </summary>
    public class LeftBottom : ILocationState
    {
        public LeftBottom(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.LeftBottom;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            result[0] = ownerPla.start.JumpPos;
            result[1] = oth.end.JumpPos;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(curStaPoi, othEndPoi);
            if (othHei <= curHei && curStaPoi > othEndPoi)
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

    /// <summary>
    /// Another platform wholly to the right, its start after the owner's end, with height not below
    /// the owner's; the jump runs from the owner's end to the other's start.
    /// </summary>
    public class RightTop : ILocationState
    {
        public RightTop(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.RightTop;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            result[0] = ownerPla.end.JumpPos;
            result[1] = oth.start.JumpPos;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(othStaPoi, curEndPoi);
            if (othHei >= curHei && othStaPoi > curEndPoi)
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

    /// <summary>
    /// Same placement as RightTop with the other's height not above the owner's, and the same
    /// end-to-start points.
    /// </summary>
    public class RightBottom : ILocationState
    {
        public RightBottom(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.RightBottom;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            result[0] = ownerPla.end.JumpPos;
            result[1] = oth.start.JumpPos;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(othStaPoi, curEndPoi);
            if (othHei <= curHei && othStaPoi > curEndPoi)
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

    /// <summary>
    /// Another platform at least as high whose span lies strictly inside the owner's, e.g. owner
    /// 2..10 and other 4..7; either of its ends can be reached, so four points are produced.
    /// </summary>
    public class Up : ILocationState
    {
        /// <summary>
        /// Per other platform, two flags set to true once that platform proves reachable; an
        /// existing entry's flags are set back to true at the start of every test.
        /// </summary>
        public Dictionary<Platform, bool[]> twoWaysDic = new Dictionary<Platform, bool[]>();

        public Up(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.Up;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            // Points 0 and 1 serve the other's start and points 2 and 3 its end; each offset point
            // is computed by the current gravity state from that end and the owner's end.
            Vector2 op = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetLeftOffsetPoint(oth.start.JumpPos, ownerPla.end.JumpPos);
            result[0] = op;
            result[1] = oth.start.JumpPos;
            Vector2 op2 = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetRightOffsetPoint(oth.end.JumpPos, ownerPla.end.JumpPos);
            result[2] = op2;
            result[3] = oth.end.JumpPos;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            if (twoWaysDic.ContainsKey(oth))
            {
                twoWaysDic[oth][0] = true;
                twoWaysDic[oth][1] = true;
            }
            InitStateInfo(oth);
            AssemblePar(true);
            if (othHei >= curHei && othStaPoi > curStaPoi &&
                othEndPoi < curEndPoi)
            {
                ProcessPlasConnectLogic(oth);
                if (isReach)
                {
                    if (!twoWaysDic.ContainsKey(oth))
                    {
                        twoWaysDic.Add(oth, new bool[] { true, true });
                    }
                }
            }
            return isReach;
        }
    }

    /// <summary>
    /// Reverse of Up: the other platform is strictly lower and the owner's span lies strictly
    /// inside it, so the owner drops from either of its own ends.
    /// </summary>
    public class Down : ILocationState
    {
        /// <summary>
        /// Same bookkeeping as Up.twoWaysDic: an entry is added only on the first reachable test
        /// and its flags are reset to true on later tests.
        /// </summary>
        public Dictionary<Platform, bool[]> twoWaysDic = new Dictionary<Platform, bool[]>();

        public Down(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.Down;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            result[0] = ownerPla.start.JumpPos;
            
            Vector2 op = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetLeftOffsetPoint(ownerPla.start.JumpPos, oth.start.JumpPos);
            result[1] = op;
            result[2] = ownerPla.end.JumpPos;
            Vector2 op2 = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetRightOffsetPoint(ownerPla.end.JumpPos, oth.end.JumpPos);
            result[3] = op2 ;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            if (twoWaysDic.ContainsKey(oth))
            {

                twoWaysDic[oth][0] = true;
                twoWaysDic[oth][1] = true;
            }
            InitStateInfo(oth);
            AssemblePar(true);
            if (othHei < curHei && curStaPoi > othStaPoi &&
                curEndPoi < othEndPoi)
            {
                ProcessPlasConnectLogic(oth);
                if (isReach)
                {
                    if (!twoWaysDic.ContainsKey(oth))
                    {
                        twoWaysDic.Add(oth, new bool[] { true, true });
                    }

                }
            }
            return isReach;
        }
    }

    /// <summary>
    /// Another platform not lower, sharing the owner's start and ending before the owner's end, so
    /// only its end side is open and two points are produced.
    /// </summary>
    public class UpLeftOverlap : ILocationState
    {
        public UpLeftOverlap(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.UpLeftOverlap;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            Vector2 op = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetRightOffsetPoint(oth.end.JumpPos, ownerPla.end.JumpPos);
            result[0] = op;
            result[1] = oth.end.JumpPos;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(true);
            if (othHei >= curHei
                && othStaPoi == curStaPoi
                && othEndPoi < curEndPoi)
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

    /// <summary>
    /// Counterpart of UpLeftOverlap: the ends coincide and the other starts later, so only its
    /// start side is used.
    /// </summary>
    public class UpRightOverlap : ILocationState
    {
        public UpRightOverlap(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.UpRightOverlap;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            Vector2 op = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetLeftOffsetPoint(oth.start.JumpPos, ownerPla.end.JumpPos);
            result[0] = op;
            result[1] = oth.start.JumpPos;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(true);
            if (othHei >= curHei && othStaPoi > curStaPoi && othEndPoi == curEndPoi)
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }
    
    
    /// <summary>
    /// Strictly lower platform sharing the owner's start and extending past its end; the owner
    /// drops off its end.
    /// </summary>
    public class DownLeftOverlap : ILocationState
    {
        public DownLeftOverlap(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.DownLeftOverlap;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            result[0] = ownerPla.end.JumpPos;
            Vector2 op = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetRightOffsetPoint(ownerPla.end.JumpPos, oth.end.JumpPos);
            result[1] = op;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(true);
            if (othHei < curHei &&
                curStaPoi == othStaPoi
                && curEndPoi < othEndPoi)
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

    /// <summary>
    /// Strictly lower platform sharing the owner's end and starting before the owner; the owner
    /// drops off its start.
    /// </summary>
    public class DownRightOverlap : ILocationState
    {
        public DownRightOverlap(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.DownRightOverlap;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            result[0] = ownerPla.start.JumpPos;
            Vector2 op = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetLeftOffsetPoint(ownerPla.start.JumpPos, oth.end.JumpPos);
            result[1] = op;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(true);
            if (othHei < curHei && curStaPoi > othStaPoi && curEndPoi == othEndPoi)
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

    /// <summary>
    /// Strictly lower platform overlapping from the left: other start &lt; owner start &lt;= other
    /// end &lt; owner end, e.g. owner 4..9 and other 1..6.
    /// </summary>
    public class LeftBottomOverlap : ILocationState
    {
        public LeftBottomOverlap(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.LeftBottomOverlap;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            result[0] = ownerPla.start.JumpPos;
            Vector2 op = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetLeftOffsetPoint(ownerPla.start.JumpPos, oth.end.JumpPos);
            result[1] = op;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(true);
            if (othHei < curHei 
                && curStaPoi > othStaPoi
                && curStaPoi <= othEndPoi
                && curEndPoi > othEndPoi
                )
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

    /// <summary>
    /// Strictly lower platform overlapping from the right: owner start &lt; other start &lt;= owner
    /// end &lt; other end, e.g. owner 1..6 and other 4..9.
    /// </summary>
    public class RightBottomOverlap : ILocationState
    {
        public RightBottomOverlap(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.RightBottomOverlap;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            result[0] = ownerPla.end.JumpPos;
            Vector2 op = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetRightOffsetPoint(ownerPla.end.JumpPos, oth.end.JumpPos);
            result[1] = op;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(true);
            if (othHei < curHei && curEndPoi >= othStaPoi && curEndPoi < othEndPoi
                && curStaPoi < othStaPoi)
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

    /// <summary>
    /// Platform not lower overlapping from the left with the same span order as LeftBottomOverlap;
    /// the jump lands on the other's end.
    /// </summary>
    public class LeftTopOverlap : ILocationState
    {
        public LeftTopOverlap(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.LeftTopOverlap;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            Vector2 op = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetRightOffsetPoint(oth.end.JumpPos, ownerPla.end.JumpPos);
            result[0] = op;
            result[1] = oth.end.JumpPos;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(true);
            if (othHei >= curHei 
                && othStaPoi < curStaPoi
                && othEndPoi >= curStaPoi
                && othEndPoi < curEndPoi)
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

    /// <summary>
    /// Overlap from the right as in RightBottomOverlap, but the other must be strictly higher here,
    /// so an equal height does not match this test.
    /// </summary>
    public class RightTopOverlap : ILocationState
    {
        public RightTopOverlap(Platform owner) : base(owner)
        {
            myState = GlobalConfig.PlatformLocationState.RightTopOverlap;
        }

        public override Vector2[] GetConnectedPoints(Platform oth)
        {
            Vector2 op = LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravityState.GetLeftOffsetPoint(oth.start.JumpPos, ownerPla.end.JumpPos);
            result[0] = op;
            result[1] = oth.start.JumpPos;
            return result;
        }

        public override bool IsPlatformsConnected(Platform oth)
        {
            InitStateInfo(oth);
            AssemblePar(true);
            if (othHei > curHei && othStaPoi <= curEndPoi 
                && othEndPoi > curEndPoi
                && othStaPoi > curStaPoi
                )
            {
                ProcessPlasConnectLogic(oth);
            }
            return isReach;
        }
    }

}
