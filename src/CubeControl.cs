/*
 * Keeps each cube's platform membership in step with the grid as cubes are placed, hidden, removed
 * or dragged back, and destroys the cube objects when the level goes offline. Placement casts to
 * the left and right of the cube, treats the parents of the hit colliders as neighbouring
 * platforms, and then joins one neighbour, starts a new platform or merges two. Each of those
 * outcomes has a second variant for a cube that already belongs to a platform. The removal paths
 * detach the cube from its mother's reject list and its owner platform, clean up whichever of
 * those platforms has no cubes left, then drop the cube from the grid. The grid, platform
 * controller and gravity converter are all reached through LevelLifeTime.Instance.levelCtrl.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class CubeControl : IController
{
    [SerializeField]
    public List<Cube> allCubeList = new List<Cube>();
    [SerializeField]
    public List<CubeVisible> visibleCubeList = new List<CubeVisible>();

    /// <summary>
    /// Filled by RemoveCube through the level controller's cubeCtrl; OffLine does not clear it.
    /// </summary>
    public List<Cube> destroiedDestroiableCube = new List<Cube>();

    public void OnLine()
    {
       
        // List.Sort uses Cube's default comparer, so Cube has to supply one or this call throws.
        allCubeList.Sort();
        ReCreatePlatform();
    }
    public void ReCreatePlatform()
    {
        // The grid and all platforms are cleared before PlaceCubes, so the rebuild starts with no
        // leftover occupants or platforms.
        LevelLifeTime.Instance.levelCtrl.gridInfo.RemoveAllGriad();
        LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpAllPla();
        LevelLifeTime.Instance.levelCtrl.gravityConvter.PlaceCubes();
    }
    public void DragCubeBack(GameObject obj)
    {
        Cube cube = obj.GetComponent<Cube>();
        Platform platform = cube.onwerPlatform;
        Platform monther = cube.myMonther;

        // As in RemoveCube and HideCube, the cube first leaves its mother's reject list; unlike
        // them, this reads the grid position from lstPos.
        if (monther)
        {
            // A cube that is not in the reject list makes Remove return false and leaves the
            // mother unchanged.
            monther.myRejectCubes.Remove(cube);
            if (monther.myCubes.Count == 0)
                LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpPla(monther);
        }
        platform.CleanCube(cube);
        if (platform.myCubes.Count == 0)
            LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpPla(platform);

        // Grid removal and destruction come last, after both platforms have released the cube.
        LevelLifeTime.Instance.levelCtrl.gridInfo.RemoveObj(obj.GetComponent<ConfigurableObject>().lstPos);
        UnityEngine.GameObject.Destroy(obj);

    }
    public void RemoveCube(Cube cube)
    {
        BoxCollider2D col = cube.GetComponent<BoxCollider2D>();

        Platform platform = cube.onwerPlatform;
        Platform monther = cube.myMonther;

        if (monther)
        {//has monther cleanup monther
            // Only a cube actually in the reject list is detached; otherwise an error is logged,
            // but the owner platform and the grid are still cleared below.
            if (monther.myRejectCubes.Contains(cube))
            {
                monther.myRejectCubes.Remove(cube);
                cube.myMonther = null;
                // A mother that still has cubes of its own survives; only one whose myCubes is
                // empty is cleaned up.
                if (monther.myCubes.Count == 0)
                    LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpPla(monther);
            }
            else
            {
                UnityEngine.Debug.LogError(cube + "Why..?" + cube.GetInstanceID());
            }
        }

        if (platform)
        {
            platform.CleanCube(cube);
            if (platform.myCubes.Count == 0)
                LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpPla(platform);
        }


        // This passes the Cube itself, whereas DragCubeBack passes a stored position and HideCube
        // passes the ConfigurableObject.
        LevelLifeTime.Instance.levelCtrl.gridInfo.RemoveObj(cube);

        LevelLifeTime.Instance.levelCtrl.cubeCtrl.destroiedDestroiableCube.Add(cube);

        // The collider is disabled instead of the object being destroyed, so the cube stays in the
        // scene but no longer takes part in 2D collisions or raycasts.
        col.enabled = false;
    }
    /// <summary>
    /// 隐藏方块 
    /// </summary>
    /// <param name="obj"></param>
    public void HideCube(Transform obj)
    {
        // Detaches the cube exactly as RemoveCube does, but does not record it in
        // destroiedDestroiableCube or disable its collider.
        Cube cube = obj.GetComponent<Cube>();

        Platform platform = cube.onwerPlatform;
        Platform monther = cube.myMonther;

        if (monther)
        {//has monther cleanup monther
            if (monther.myRejectCubes.Contains(cube))
            {
                monther.myRejectCubes.Remove(cube);
                cube.myMonther = null;
                if (monther.myCubes.Count == 0)
                    LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpPla(monther);
            }
            else
            {
                UnityEngine.Debug.LogError(cube + "Why..?" + cube.GetInstanceID());
            }
        }

        if (platform)
        {
            platform.CleanCube(cube);
            if (platform.myCubes.Count == 0)
                LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpPla(platform);
        }


        LevelLifeTime.Instance.levelCtrl.gridInfo.RemoveObj(obj.GetComponent<ConfigurableObject>());
    }

    /// <summary>
    /// 放置方块
    /// </summary>
    /// <param name="placeCube"></param>
    public void PlaceCube(Transform placeCube)
    {
        Transform leftTra = null;
        Transform rightTra = null;

        // The cube's layer is saved and set to 0 only for the side cast, then restored straight
        // after.
        int placeCubeLayer = placeCube.gameObject.layer;
        placeCube.gameObject.layer = 0;   
        RaycastHit2D[] allHit = LevelLifeTime.Instance.levelCtrl.gravityConvter.GetMySideCube(placeCube.position, 1.0f);//放置方块时用小一点的
        // Index 0 of the cast result is read as the left neighbour and index 1 as the right.
        RaycastHit2D leftHit = allHit[0];
        RaycastHit2D rightHit = allHit[1];
        placeCube.gameObject.layer = placeCubeLayer;

        //防止在射线检测时自己检测到自己
        Collider2D leftCol = leftHit.collider;
        Collider2D rightCol = rightHit.collider;
        Cube cube = placeCube.GetComponent<Cube>();

        cube.ignoreRaycast = false;//添加之前是可以被射线检测到的
        if (cube.myMonther != null)
        {//无论如何都要先取消自己的父亲
            cube.myMonther.myRejectCubes.Remove(cube);
            cube.myMonther = null;
        }

        bool haswithPla = false;//是否原来就有平台

        if (cube.onwerPlatform != null)
        {//如果原本有平台
            haswithPla = true;
        }


        // A neighbour's platform is the parent of the hit collider's transform; a side with no hit
        // stays null.
        if (leftCol)
            leftTra = leftCol.transform.parent;
        if (rightCol)
            rightTra = rightCol.transform.parent;

        //先按照条件分成2步，3种情况
        if (leftTra != null && rightTra == null)
        {
            // In each case, a cube that already has a platform must leave it first (JoinPla,
            // NewPlat, IntePla), while a free cube simply attaches.
            if (haswithPla)
            {//有自己的平台
                JoinPla(cube, leftTra);
            }
            else
            {//没有平台才能连接
                JoinExistPlatform(placeCube, leftTra);
            }
          

        }
        else if (leftTra == null && rightTra != null)
        {
            if (haswithPla)
            {//有自己的平台
                JoinPla(cube, rightTra);
            }
            else
            {//没有平台才能连接
                JoinExistPlatform(placeCube, rightTra);
            }
           
        }
        else if (leftTra == null && rightTra == null)
        {
            //生成一个竖直地台

            if (haswithPla)
            {//有自己的平台
                NewPlat(cube);
            }
            else
            {//没有平台才能连接
                NewParentOfCube(placeCube);
            }
        }
        else if (leftTra != null && rightTra != null)
        {
            if (haswithPla)
            {//有自己的平台
                // With both sides hit, the right platform is merged into the left: platforms L and
                // R with the cube dropped between them become a single platform on L.
                IntePla(cube, leftTra.GetComponent<Platform>(), rightTra.GetComponent<Platform>());
            }
            else
            {//没有平台才能连接
                IntegratePlatform(placeCube, leftTra, rightTra);
            }
        }
        else
        {
            UnityEngine.Debug.LogError(haswithPla + "withPla | 放置方块时，未知情况未处理..." + placeCube);
        }

        // The cube is registered in the grid as a Cube only after its platform parent has been
        // settled.
        LevelLifeTime.Instance.levelCtrl.gridInfo.AddObj(cube, GlobalConfig.ConfigurableObjType.Cube);


    }





    public void JoinPla(Cube c, Transform joinTra)
    {

        Transform placeCube = c.transform;
        Platform placecubeLastPla = c.onwerPlatform;//原本的平台
        Platform joinPla = joinTra.GetComponent<Platform>();//连接的平台

        // Being on the same platform means the cube was dropped back next to the platform it came
        // from.
        if (placecubeLastPla.Equals(joinPla))
        {//在一个平台
            // Moving an end cube keeps the platform in one piece, so refreshing its start and end
            // is enough. A middle cube may split it, so the platform is regrouped.
            if (c.Equals(placecubeLastPla.start) || c.Equals(placecubeLastPla.end))
            {//如果是平台的起始方块或结束方块，全面刷新平台
                placecubeLastPla.UpdateStartAndEnd();
            }
            else
            {
                LevelLifeTime.Instance.levelCtrl.plaControl.ReGroupAndCreatePla(placecubeLastPla);
            }

        }
        else
        {
            // If the cube is the last member of its old platform, that platform is cleaned up
            // before the cube joins the neighbour.
            if (placecubeLastPla.myCubes.Count == 1)
            {
                //移除之后就没有方块了，移除对应平台 ,然后相当于直接连结
                LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpPla(placecubeLastPla);
                JoinExistPlatform(placeCube, joinPla.slfTra);



            }
            else
            {


                // Otherwise the old platform drops the cube and refreshes its ends. The cube joins
                // the neighbour, and the old platform is regrouped last, once the cube has gone.
                placecubeLastPla.CleanCube(c);

                //更新平台的开始和结束cube
                placecubeLastPla.UpdateStartAndEnd();

                JoinExistPlatform(placeCube, joinPla.slfTra);



                //重新分割分组,应该要处理多一种情况，就是当他独自移除之后再连接到另外一个平台里面，其自身还有属于另外的方块的，会导致不对劲的识别现象
                LevelLifeTime.Instance.levelCtrl.plaControl.ReGroupAndCreatePla(placecubeLastPla);


            }


        }
    }



    /// <summary>
    /// 自己有平台，与 新连接 的方块 
    /// </summary>
    /// <param name="c"></param>
    public void NewPlat(Cube c)
    {
        Platform oldPla = c.onwerPlatform;

        Transform placeCube = c.transform;
        // A platform that holds only this cube is reused instead of replaced.
        if (oldPla.myCubes.Count == 1)
        {   //自己却是只有自己的平台了，不需要新创建 ,切换父子关系即可 ,他的原本的所有关系都已经一起更换过来了
            // Unparenting first keeps the cube's world position while the platform moves onto it,
            // so after reparenting the cube sits at the platform's origin.
            c.transform.parent = null;
            oldPla.slfTra.position = c.transform.position;
            c.transform.parent = oldPla.slfTra;
            return;
        }
        else
        {


            oldPla.CleanCube(c);
            NewParentOfCube(placeCube);

            // Only removing a middle cube can split the old platform, so regrouping is skipped for
            // its start or end cube; the empty branch is that skip.
            if (c.Equals(oldPla.start) || c.Equals(oldPla.end))
            {

            }
            else
            {
                LevelLifeTime.Instance.levelCtrl.plaControl.ReGroupAndCreatePla(oldPla);
            }
            oldPla.UpdateMyCube();


        }




    }
    public void IntePla(Cube c, Platform leftP, Platform rightP)
    {

        Transform placeCube = c.transform;
        Platform placecubelastPla = c.onwerPlatform;//原本的平台

        // When the cube already belonged to one of the two neighbours, it is cleaned from that
        // platform before the merge reparents it onto leftP.
        if (placecubelastPla.Equals(leftP) || placecubelastPla.Equals(rightP))
        {
            if (leftP.Equals(rightP))//防止自己拼自己
                return;
            c.onwerPlatform.CleanCube(c);
            //成功分割平台，只需要更新平台链条关系，和处理自身即可
            if (c.Equals(placecubelastPla.start) || c.Equals(placecubelastPla.end))
            {//原本就是其中一个地台的起始或结束方块，把他移除就好
                IntegratePlatform(placeCube, leftP.transform, rightP.transform);
            }
            else
            {//如果原来不是其中一个地台的起始块，需要相当于先在原来的地台拆分开，之后再连接其他的
                IntegratePlatform(placeCube, leftP.transform, rightP.transform);

                // The merge leaves every cube on leftP, so that is the platform to split.
                LevelLifeTime.Instance.levelCtrl.plaControl.ReGroupAndCreatePla(leftP);
            }
        }
        else
        {
            // A one-cube former platform is cleaned up outright. A larger one drops the cube,
            // refreshes and is regrouped before the merge.
            if (placecubelastPla.myCubes.Count == 1)
            {
                //移除之后就没有方块了，移除对应平台

                //左边平台与右边平台链接需要过度，除非是起始或者结束地台
                LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpPla(placecubelastPla);
                IntegratePlatform(placeCube, leftP.transform, rightP.transform);

            }
            else
            {
                placecubelastPla.CleanCube(c);

                //更新平台的开始和结束cube
                placecubelastPla.UpdateMyCube();

                //重新分割分组,应该要处理多一种情况，就是当他独自移除之后再连接到另外一个平台里面，其自身还有属于另外的方块的，会导致不对劲的识别现象

                LevelLifeTime.Instance.levelCtrl.plaControl.ReGroupAndCreatePla(placecubelastPla);



                //前面部分完成，对地台链接的处理
                IntegratePlatform(placeCube, leftP.transform, rightP.transform);



            }
        }



    }


    public void JoinExistPlatform(Transform placeCube, Transform parent)
    {

        // The cube becomes a child of the platform transform, and the platform then refreshes
        // itself through UpdateMyCube.
        placeCube.parent = parent;
        parent.GetComponent<Platform>().UpdateMyCube();

    }

    /// <summary>
    /// 链接两个平台
    /// </summary>
    /// <param name="placeCube"></param>
    /// <param name="leftPla"></param>
    /// <param name="rightPla"></param>
    public void IntegratePlatform(Transform placeCube, Transform leftPla, Transform rightPla)
    {
        Platform leftplatform = leftPla.GetComponent<Platform>();
        Platform rightplatform = rightPla.GetComponent<Platform>();
        // Reparents each cube of the right platform to the left one. UpdateMyCube runs only after
        // the loop, so myCubes does not change while it is iterated.
        for (int i = 0; i < rightplatform.myCubes.Count; i++)
        {
            rightplatform.myCubes[i].CubeTrans.parent = leftPla;
        }
        // The right platform is refreshed after its cubes have moved and before it is cleaned up.
        // The placed cube joins the left platform last, so one UpdateMyCube on the left covers
        // both the moved cubes and the new one.
        rightplatform.UpdateMyCube();
        LevelLifeTime.Instance.levelCtrl.plaControl.CleanUpPla(rightplatform);

        //最后链接自己的平台
        placeCube.parent = leftPla;
        leftplatform.UpdateMyCube();
    }


    //生成一个平台并设置方块为link子方块
    public void NewParentOfCube(Transform cubeObj)
    {
        GameObject platform = LevelLifeTime.Instance.levelCtrl.plaControl.GetPlatformObj();
        Platform pfm = platform.GetComponent<Platform>();
        // The platform is moved to the cube before parenting; SetParent keeps the cube's world
        // position, so the cube ends up at the platform's origin.
        platform.transform.position = cubeObj.position;
        cubeObj.SetParent(platform.transform);
        // Registers the new platform with the platform controller before it refreshes its own
        // cubes.
        LevelLifeTime.Instance.levelCtrl.plaControl.AddPlatform(pfm);
        pfm.UpdateMyCube();

    }

    public void OffLine()
    {
        // Unity's Destroy takes effect at the end of the frame, so clearing the lists straight
        // after the loops is fine.
        for (int i = 0; i < allCubeList.Count; i++)
        {
            GameObject.Destroy(allCubeList[i].gameObject);
        }
        for (int i = 0; i < visibleCubeList.Count; i++)
        {
            GameObject.Destroy(visibleCubeList[i].gameObject);
        }
        visibleCubeList.Clear();
        allCubeList.Clear();


    }
}
