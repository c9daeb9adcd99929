/*
 * Owns the list of placed blocks and the prefab cache they draw their models from. InitModel loads
 * prefabs for every brush config, then InitSkinMode loads the skins the level data uses plus the
 * background skin; only after both finish is cusLevelManager.isUpdate set back to true and the
 * callback run. Loaded prefabs are kept per skin in skinObjcet and by model name in allMyObjcet,
 * from which GetPatrModel hands out pooled copies. Blocks get increasing GUIDs and are found by
 * cell through IsChecked. Each creation, move or deletion asks the four neighbouring blocks to
 * rebuild their models, and a ResetLevel event destroys all blocks and clears undo.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Excel2Json;
using Utility;

public class EditorPartObjCtl {

    CustomEditorLevelManager cusLevelManager;

	[HideInInspector]
	public List<PartObj> allPartObj = new List<PartObj> ();

	/// <summary>
	/// Last GUID handed out; InstancePartObj increments it before use, so the first block gets 1.
	/// ResetLevel sets it back to 0.
	/// </summary>
	int partGUID = 0;

	[HideInInspector]
	public List<CustomEditorLevelManager.UseSkinConfig> configs=new List<CustomEditorLevelManager.UseSkinConfig>();

	/// <summary>
	/// Only read when building model names; when it is non-null it adds an extra name segment.
	/// </summary>
	string skinName;

    /// <summary>
    /// Per skin id, a map from model name to loaded prefab. The entry is added as soon as loading
    /// starts, so a repeat request for the same skin calls back at once.
    /// </summary>
    Map<int, Map<string, GameObject>> skinObjcet = new Map<int, Map<string, GameObject>>();
    /// <summary>
    /// Model name to prefab across all skins; the first load of a name is kept, and each kept
    /// prefab gets a PartPool component.
    /// </summary>
    Map<string, GameObject> allMyObjcet = new Map<string, GameObject>();



    List<int> noSkin=new List<int>();

    /// <summary>
    /// Subscribes to ResetLevel; CloasEditorPartObjCtl must be called to remove the listener.
    /// </summary>
    public EditorPartObjCtl(CustomEditorLevelManager manager)
    {
        cusLevelManager = manager;
        Singleton<EventManager>.Instance.AddEventListener(EventID.ResetLevel, ResetLevel);
    }
    public void CloasEditorPartObjCtl()
    {
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.ResetLevel, ResetLevel);
    }

    /// <summary>
    /// Counts down one per config as each skin's prefabs finish. With an empty config list no
    /// callback fires, and isUpdate stays false.
    /// </summary>
    public void InitModel(Action callBack) {

        configs = cusLevelManager.configs;

        cusLevelManager.isUpdate = false;

        int count = configs.Count;

		for(int i=0;i< configs.Count;i++){

			// AlaterCubeObjcet calls back immediately for an already-loaded skin, so count can
			// drop inside this loop.
			AlaterCubeObjcet (configs [i].skinConfig.ID, () => {

				count--;

				if(count<=0){

					InitSkinMode(()=>{
						cusLevelManager.isUpdate = true;
						callBack.Invoke ();
					});
				}

			});
		}

		
	}

	/// <summary>
	/// For each base data entry with a positive skinId, that skin's config replaces skinConfig in
	/// every brush config of the same brushType, and brushType 4 also sets gateSkin. Skins not yet
	/// loaded are queued. Unowned skins that have a matching shop entry are added to the brush
	/// panel's shopping list.
	/// </summary>
	void InitSkinMode(Action callBack){

        LevelData  levelData = cusLevelManager.cusLevelInfo.levelData;

		List<int> allSkinId = new List<int> ();
		allSkinId.Clear ();

		for(int i=0;i< levelData.baseDataList.Count;i++){

            if (levelData.baseDataList[i].skinId <= 0) {
				continue;
			}

            LevelSkinConfig config = Singleton<ConfigDataManager>.Instance.GetConfigData<LevelSkinConfig> (levelData.baseDataList[i].skinId);

			//这里存储每部分使用了哪样皮肤
			for(int k=0;k< cusLevelManager.configs.Count;k++){
				if (cusLevelManager.configs [k].editirLevelConfig.brushType == config.brushType) {
					
					CustomEditorLevelManager.UseSkinConfig useConfig = cusLevelManager.configs [k];
					useConfig.skinConfig = config;
					cusLevelManager.configs [k] = useConfig;
					
					
				}
			}

			if (config.brushType == 4) {
				cusLevelManager.gateSkin = config;
			}

            // The check is made before any loading, so a skin used by three cells is queued three
            // times. The first AlaterCubeObjcet call registers it and the other two call back at
            // once, so count still reaches zero.
            if (!skinObjcet.ContainsKey(levelData.baseDataList[i].skinId))
            {
				allSkinId.Add (levelData.baseDataList[i].skinId);
			}

            if (!Singleton<PlayerMgr>.Instance.playerItemMar.IsOwnSkin (config.ID)) {
				
				ShopConfig scon=FandShopConfig  (config.ID);

				if (scon.ID > 0) {
					cusLevelManager.editorLevelUI.editorLevelPanel.brushPanel.AddShopping (scon);

				}


			}


		}

		// The background skin is always queued, even if already loaded, in which case it calls
		// back at once.
		allSkinId.Add(cusLevelManager.bgSkinConfig.ID);

        if (!Singleton<PlayerMgr>.Instance.playerItemMar.IsOwnSkin(cusLevelManager.bgSkinConfig.ID))
        {

            ShopConfig scon = FandShopConfig(cusLevelManager.bgSkinConfig.ID);

            if (scon.ID > 0)
            {
                cusLevelManager.editorLevelUI.editorLevelPanel.brushPanel.AddShopping(scon);
            }
        }


		int count = allSkinId.Count;


		if(count<=0){
			
			callBack.Invoke ();
			return;
		}
		

		for(int i=0;i<allSkinId.Count;i++){

			int skinId = allSkinId [i];

			AlaterCubeObjcet (skinId, () => {
				
				count--;

				if(count<=0){

					callBack.Invoke ();
				}

			});
		}

	}

    /// <summary>
    /// Returns the first entry with type 6 whose extraValue[1] is skinId and whose extraValue[0] is
    /// not 5; otherwise it returns a new ShopConfig, and callers only accept an ID above 0.
    /// </summary>
    ShopConfig FandShopConfig(int skinId)
    {
        List<ShopConfig> list=Singleton<ConfigDataManager>.Instance.GetConfigDataDictionary<ShopConfig>();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].type != 6)
            {
                continue;
            }

            ///type = 6 表示皮肤商店
            if (list[i].extraValue[0] == 5||list[i].extraValue[1]!=skinId)
            {
                continue;
            }

            return list[i];

        }

        return new ShopConfig();
      
    }

    /// <summary>
    /// Loads one skin's prefabs once. Names are built per wall, grass, decoration and bald category
    /// (Left_ and Right_ variants for Balance levels), plus the bare partName. Names with no asset
    /// are skipped during loading.
    /// </summary>
    public void AlaterCubeObjcet(int skinId,Action callBack)
    {
		if (skinObjcet.ContainsKey(skinId)) {
			
			callBack.Invoke ();


			return;
		}

        LevelSkinConfig config = Singleton<ConfigDataManager>.Instance.GetConfigData<LevelSkinConfig>(skinId); 

        Map<string, GameObject> map = new Map<string, GameObject>();

        List<string> allName = new List<string>();

        string wall = "Wall";
        string grassWall = "Grass";
        string upDecorate = "Decorate_Up";
        string downDecorate = "Decorate_Down";
        string angleDecorate = "Decorate_Angle";
        string bald = "Bald";

        if (cusLevelManager.LevelType == GlobalConfig.LevelType.Balance)
        {
            wall = "Left_Wall";
            grassWall = "Left_Grass";
            upDecorate = "Left_Decorate_Up";
            downDecorate = "Left_Decorate_Down";
            angleDecorate = "Left_Decorate_Angle";
            bald = "Left_Bald";


            PackModelNameForOdds(allName, config.balanceWall, wall, config.partName);
            PackModelNameForOdds(allName, config.balanceUpDecorate, upDecorate, config.partName);
            PackModelNameForOdds(allName, config.balanceDownDecorate, downDecorate, config.partName);
            PackModelNameForOdds(allName, config.balanceAngleDecorate, angleDecorate, config.partName);
            PackModelNameForOdds(allName, config.balanceBald, bald, config.partName);
            PackModelNameForOdds(allName, config.balanceGrass, grassWall, config.partName);

            wall = "Right_Wall";
            grassWall = "Right_Grass";
            upDecorate = "Right_Decorate_Up";
            downDecorate = "Right_Decorate_Down";
            angleDecorate = "Right_Decorate_Angle";
            bald = "Right_Bald";

            PackModelNameForOdds(allName, config.balanceWall, wall, config.partName);
            PackModelNameForOdds(allName, config.balanceUpDecorate, upDecorate, config.partName);
            PackModelNameForOdds(allName, config.balanceDownDecorate, downDecorate, config.partName);
            PackModelNameForOdds(allName, config.balanceAngleDecorate, angleDecorate, config.partName);
            PackModelNameForOdds(allName, config.balanceBald, bald, config.partName);
            PackModelNameForOdds(allName, config.balanceGrass, grassWall, config.partName);
        }
        else {

            PackModelNameForOdds(allName, config.upDecorate, upDecorate, config.partName);
            PackModelNameForOdds(allName, config.downDecorate, downDecorate, config.partName);
            PackModelNameForOdds(allName, config.angleDecorate, angleDecorate, config.partName);
            PackModelNameForOdds(allName, config.wall, wall, config.partName);
            PackModelNameForOdds(allName, config.grass, grassWall, config.partName);
            PackModelNameForOdds(allName, config.bald, bald, config.partName);
        }

        PackModelName(allName, new string[] { config.partName });

        InstanceLevelBackObj(allName.ToArray(), map,()=> {

			callBack.Invoke ();

		});

        // Registered right after the load starts, not when it finishes, so a second call for this
        // skin calls back even while its prefabs are still loading.
        skinObjcet.Add(skinId, map);
    }

	/// <summary>
	/// Only the array length matters, not its values. Example: partName Rock, keyword Wall, 3
	/// entries, skinName null gives Rock_Wall_1, Rock_Wall_2 and Rock_Wall_3.
	/// </summary>
	void PackModelNameForOdds(List<string> listStr,int[] data,string keyword,string partName){

		if (data == null||data.Length<=0) {
			return;
		}
		
		for(int i=0;i<data.Length;i++){

			string str = string.Empty;

			if (skinName != null) {
				
				str=string.Format ("{0}_{1}_{2}_{3}",partName,keyword,skinName,(i+1));

			}else{
				str=string.Format ("{0}_{1}_{2}",partName,keyword,(i+1));

			}

			listStr.Add (str);
		}

	}



	/// <summary>
	/// Appends each name that is not already in the list, compared by string equality.
	/// </summary>
	void PackModelName(List<string> listStr,string[] names){

		if (names==null||names.Length<=0) {
			return;
		}

        for (int i = 0; i < names.Length; i++)
        {
            bool isContain = false;

            for (int k = 0; k < listStr.Count; k++)
            {
                if (listStr[k].Equals(names[i]))
                {
                    isContain = true;
                    break;
                }
            }

            if (!isContain)
            {
                listStr.Add(names[i]);
            }
        }
    }

    #region 模型对象池
    /// <summary>
    /// Starts one load task per name whose prefab asset exists, all in a group that is given
    /// callBack. When names is null or empty it returns without invoking callBack.
    /// </summary>
    void InstanceLevelBackObj(string[] names, Map<string,GameObject> objMap, Action callBack)
    {
        if (names == null || names.Length <= 0)
        {
            return;
        }
        LoadResourceTaskGroup taskGroup = new LoadResourceTaskGroup(callBack);

        for (int i = 0; i < names.Length; i++)
        {

            string resPath = names[i]+".prefab";

			string modelName=names [i];

            if (!AssetsManagerFor5.Instance.IsExistAsset(resPath))
                continue;

            LoadResourceTask task = AssetsManagerFor5.Instance.AddAssetTask(resPath,
                        delegate (UnityEngine.Object obj, System.Object data)
                        {
                            //加载成功的东西需要存储起来
                            GameObject item = obj as GameObject;
                            // Each loaded prefab is renamed to its model name and deactivated
                            // before it is stored in the skin map and, for a new name, in the
                            // shared pool source map.
                            item.name = modelName;
                            item.SetActive(false);
                            if (!objMap.ContainsKey(modelName))
                            {
                                objMap.Add(modelName, item);
                            }
                            if (!allMyObjcet.ContainsKey(modelName))
                            {
                                item.AddComponent<PartPool>();
                                allMyObjcet.Add(modelName, item);
                            }


                        });
            task.allowMultiPrefabInstances = true;
            taskGroup.AddTask(task);
        }

        taskGroup.StartUpdate();
    }

    /// <summary>
    /// Registers an outside object as the pool source for name, unless that name already has one.
    /// </summary>
    public void AddObjToBuffer(string name,GameObject go)
    {
        if (!allMyObjcet.ContainsKey(name))
        {
            go.AddComponent<PartPool>();
            allMyObjcet.Add(name, go);
        }

    }

	public GameObject GetPatrModel(string configname){


        //获取对象池的模型
        try

        {
            // Returns null for a null or unknown name, for a source object that has been
            // destroyed, or when the pool hands back no IPoolObject; any exception is logged and
            // also gives null.
            if (configname == null)
            {
                return null;
            }

            if (!allMyObjcet.ContainsKey(configname))
            {

                return null;
            }

            GameObject go = allMyObjcet[configname];
            if (go == null)
            {
                Debug.LogError("没有这个模型" + configname);
                return null;
            }

            IPoolObject poolObject = Singleton<ObjectPoolManager>.Instance.Acquire(allMyObjcet[configname], null);
            if (poolObject == null)
            {
                Debug.LogError(configname + "这个模型没有绑定IPoolObject");
                return null;
            }
            return poolObject.myTran.gameObject;
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
            return null;
        }
    }
    #endregion


    /// <summary>
    /// Destroys every block's GameObject, restarts GUIDs, and clears the list and the undo history.
    /// The list is cleared only after the loop has read it.
    /// </summary>
    void ResetLevel(params object[] data)
    {
        for (int i = 0; i < allPartObj.Count; i++)
        {
            UnityEngine.Object.Destroy(allPartObj[i].gameObject);
        }

        partGUID = 0;

        allPartObj.Clear();

        cusLevelManager.undoManager.ClearUndo();
        
    }

    /// <summary>
    /// 存在返回true
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool IsExistPart(Vector2 pos)
    {
        // Linear scan: a cell counts as taken when any block's IsChecked accepts it.
        for (int i = 0; i < allPartObj.Count; i++)
        {
            if (allPartObj[i].IsChecked(pos))
            {
                return true;
            }
        }

        return false;

    }

    /// <summary>
    /// 存在返回true
    /// </summary>
    /// <param name="partObj"></param>
    /// <returns></returns>
    public bool IsExistPart(PartObj partObj)
    {
        // Used after a block's positions are recomputed at a target cell, to see whether any
        // listed block claims that footprint.
        for (int i = 0; i < allPartObj.Count; i++)
        {
            if (allPartObj[i].IsChecked(partObj))
            {
                return true;
            }
        }

        return false;
    }


    public PartObj GetPartObj(Vector2 pos)
    {
        // Returns the first match in list order, so where blocks overlap, the one added earlier
        // wins.
        for (int i = 0; i < allPartObj.Count; i++)
        {
            if (allPartObj[i].IsChecked(pos))
            {
                return allPartObj[i];
            }
        }

        return null;

    }

    public PartObj GetPartObjForGUID(int guid)
    {
        // Returns null when no block has this GUID.
        for (int i = 0; i < allPartObj.Count; i++)
        {
            if (allPartObj[i].partGUID == guid)
            {
                return allPartObj[i];
            }
        }

        return null;

    }

    public void SelectPartObj(Vector2 inputPos)
    {
        for (int i= 0; i < allPartObj.Count; i++)
        {



            if (allPartObj[i].IsChecked(inputPos))
            {
            }
        }
    }

    /// <summary>
    /// Adding twice or removing an absent block leaves the list unchanged.
    /// </summary>
    public void AddPart(PartObj part)
    {
        if (!allPartObj.Contains(part))
        {
            allPartObj.Add(part);
        }
    }

    public void DeletPart(PartObj part)
    {
        if (allPartObj.Contains(part))
        {
            allPartObj.Remove(part);
        }
    }


    /// <summary>
    /// 删除这个part
    /// </summary>
    public void DelectPartObj(PartObj part)
    {
        // The block leaves the list before its neighbours rebuild, so they rebuild without it; its
        // position is read before DeletePart runs.
        DeletPart(part);

        Vector3 pos = part.pos;

        part.DeletePart();

        AlterAroundPart(pos);
    }

    /// <summary>
    /// 实例化一个part
    /// </summary>
    /// <returns></returns>
    PartObj InstancePartObj(Vector2 pos)
    {
        // Creates an empty shell object carrying a PartObj with the next GUID and adds it to the
        // list, so neighbour updates in the callers already see it.
        GameObject targetObj = new GameObject("shell");

        PartObj part = targetObj.AddComponent<PartObj>();
        partGUID += 1;

        part.partGUID =partGUID;

        targetObj.transform.position = pos;

        AddPart(part);

        return part;
    }

    /// <summary>
    /// 实例化一个part
    /// </summary>
    /// <returns></returns>
    public PartObj InstancePartObj(GameObject gameObj, Vector2 pos)
    {
        // Clones the given object under a new shell at local zero and keeps the source as rawObj;
        // the neighbours are not told to rebuild.
        GameObject go = GameObject.Instantiate(gameObj);
        go.name = gameObj.name;
        go.SetActive(true);

        PartObj part = InstancePartObj(pos);

        go.transform.SetParent(part.transform);

        go.transform.localPosition = Vector3.zero;

        part.rawObj = gameObj;

        part.CalculatePositions();

        return part;
    }
    /// <summary>
    /// 实例化一个part
    /// </summary>
    /// <returns></returns>
    public PartObj InstancePartObj(LevelSkinConfig config, Vector2 pos)
    {
        // The config is set before InstanceModel runs; the neighbours of the new cell are then
        // told to rebuild.
        PartObj part = InstancePartObj(pos);
        part.config = config;

        part.InstanceModel();
        part.CalculatePositions();

        AlterAroundPart(part.pos);

        return part;
    }

    public PartObj InstancePartObj(BaseData baseData,LevelSkinConfig config, Vector2 pos)
    {
        // Same as above, but the model is built from saved BaseData.
        PartObj part = InstancePartObj(pos);
       part.config = config;

        part.InstanceModel(baseData);
        part.CalculatePositions();

        AlterAroundPart(part.pos);

        return part;
    }

    /// <summary>
    /// 通知当前part四周part要进行模型变化
    /// </summary>
    /// <param name="pos"></param>
    public void AlterAroundPart(Vector3 pos)
    {

        // Example: for pos (3,5) the blocks at (2,5), (4,5), (3,4) and (3,6) rebuild; the block at
        // pos itself does not.
        PartObj leftPart = GetPartObj(pos + Vector3.left);
        if (leftPart != null) {
            leftPart.InstanceModel();
        }

        PartObj rightPart = GetPartObj(pos + Vector3.right);
        if (rightPart != null)
        {
            rightPart.InstanceModel();
        }
        PartObj downPart = GetPartObj(pos + Vector3.down);
        if (downPart != null)
        {
            downPart.InstanceModel();
        }
        PartObj upPart = GetPartObj(pos + Vector3.up);
        if (upPart != null)
        {
            upPart.InstanceModel();
        }

    }

    public void CloaseAllPart()
    {
        // Only toggles the active state; the list and the GUIDs are kept.
        for (int i = 0; i < allPartObj.Count; i++)
        {
            allPartObj[i].gameObject.SetActive(false);

        }
    }

    public void ShowAllPart()
    {
        for (int i = 0; i < allPartObj.Count; i++)
        {
            allPartObj[i].gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// 打包数据
    /// </summary>
    /// <returns></returns>
    public List<BaseData> GetBascData()
    {

        // One BaseData per block, in list order.
        List<BaseData> bdata = new List<BaseData>();

        for (int i = 0; i < allPartObj.Count; i++)
        {
            bdata.Add(allPartObj[i].GetPartBaseData());
        }

        return bdata;
    }

}
