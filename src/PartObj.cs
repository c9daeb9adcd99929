/*
 * Represents one placed editor part: its chosen model, grass and wall decorations, and the grid
 * cells it occupies. Cells are computed from the transform and the configurable's extra offsets,
 * and both overlap tests and neighbour lookups use them. The model for a part with a GUID above 2
 * is chosen by weighted random rolls from its LevelSkinConfig. A matching part directly above
 * turns it into a bald variant. Balance levels use left or right variants by which half of the
 * grid the part is in. Models come from and return to ObjectPoolManager by name, and a skin-change
 * event rebuilds a part of the same brush type.
 */
using Excel2Json;
using System.Collections.Generic;
using UnityEngine;
using Utility;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class PartObj : MonoBehaviour
{
    /// <summary>
    /// Normal means grass may be rolled and bald means a same-brush part sits above; Null is only
    /// the unset starting value.
    /// </summary>
    public PartState state;
    private int m_partGUID;
    public int partGUID
    {
        get
        {
            return m_partGUID;
        }
        set
        {
            m_partGUID = value;
        }
    }
    public GameObject rawObj;
    public LevelSkinConfig config;
    /// <summary>
    /// Without a configurable this yields a single zero offset, which CalculatePositions turns into
    /// the part's own origin again.
    /// </summary>
    public Vector2[] extraOff
    {
        get
        {
            if (configurable == null) { return new Vector2[1]; }
            return configurable.extraOff;
        }
    }
    /// <summary>
    /// (-1,-1) marks cells not yet calculated; InstanceModel checks for it before choosing a model.
    /// </summary>
    Vector2 myPos = new Vector2(-1, -1);
    public Vector2 pos
    {
        get
        {
            return myPos;
        }
    }
    ConfigurableObject m_configurable;
    /// <summary>
    /// Cached after the first lookup; set back to null whenever the model is replaced so the next
    /// access searches the new children.
    /// </summary>
    public ConfigurableObject configurable
    {
        get
        {
            if (m_configurable == null)
            {
                m_configurable = transform.GetComponentInChildren<ConfigurableObject>();
            }
            return m_configurable;
        }
    }
    /// <summary>
    /// Every cell the part covers: its own position first, then one per extra offset.
    /// </summary>
    List<Vector2> positions = new List<Vector2>();
    /// <summary>
    /// GUIDs of parts this one may overlap; IsChecked(PartObj) reports no collision with them.
    /// </summary>
    public List<int> excludePartGUID = new List<int>();
    GameObject grassObject;
    List<WallDecorate> decorateObjects = new List<WallDecorate>();
    public SortingGroup m_sortingGroup;
    /// <summary>
    /// Adds a SortingGroup component on first access if none is assigned, so reading it always
    /// returns one.
    /// </summary>
    public SortingGroup sortingGroup
    {
        get
        {
            if (m_sortingGroup == null)
            {
                m_sortingGroup = gameObject.AddComponent<SortingGroup>();
            }
            return m_sortingGroup;
        }
    }
    public void DeletSortingGroup()
    {
        // Does nothing when no group exists; otherwise the component is destroyed and the field
        // cleared so the getter would add a fresh one.
        if (m_sortingGroup == null) { return; }
        Destroy(m_sortingGroup);
        m_sortingGroup = null;
    }
    public void Awake()
    {
        // Paired with the removal in OnDestroy so destroyed parts do not receive skin events.
        Utility.Singleton<EventManager>.Instance.AddEventListener(EventID.LevelSkinAlater, LevelSkinAlater);
    }
    void LevelSkinAlater(params object[] data)
    {
        // The event's first argument must be a LevelSkinConfig; the cast throws for anything else.
        LevelSkinConfig skin = (LevelSkinConfig)data[0];

        // Only parts of the same brush type react, and only when the skin really changes, so
        // resending the current skin does nothing.
        if (config.brushType == skin.brushType && config.ID != skin.ID)
        {
            config = skin;
            if (rawObj != null)
            {
                // Old model, grass and decorations return to the pool before InstanceModel builds
                // from the new config.
                DeleteBehave();
                rawObj = null;
            }
            InstanceModel();
        }
    }
    public struct SpriteRendererTopInfo
    {
        public SpriteRenderer sr;
        public int lastOrde;
    }
    List<SpriteRendererTopInfo> srtiTopInfo = new List<SpriteRendererTopInfo>();
    /// <summary>
    /// Raises every child SpriteRenderer by 50 sorting orders to draw this part over neighbours,
    /// recording each old value for RecoverTop.
    /// </summary>
    public void ShowTop()
    {
        srtiTopInfo.Clear();
        var srs = transform.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < srs.Length; i++)
        {
            SpriteRendererTopInfo sri = new SpriteRendererTopInfo();
            sri.sr = srs[i];
            sri.lastOrde = srs[i].sortingOrder;
            srs[i].sortingOrder += 50;
            srtiTopInfo.Add(sri);
        }
    }
    public void RecoverTop()
    {
        // Restores the orders recorded by the most recent ShowTop; the list is not cleared here.
        for (int i = 0; i < srtiTopInfo.Count; i++)
        {
            srtiTopInfo[i].sr.sortingOrder = srtiTopInfo[i].lastOrde;
        }
    }

    public void OnDestroy()
    {
        Utility.Singleton<EventManager>.Instance.RemoveEventListener(EventID.LevelSkinAlater, LevelSkinAlater);
    }

    /// <summary>
    /// Collects the part's save data. Example: a part with GUID 5 and no configurable, or with
    /// config.ID 0, saves skinId -5; a positive config.ID is saved as is.
    /// </summary>
    public BaseData GetPartBaseData()
    {
        var configurable = this.configurable;
        if (configurable == null)
        {
            return new BaseData() { skinId = partGUID * -1 };
        }
        BaseData pbd = configurable.GetPartBaseData();
        // An empty string, not null, marks "no grass", which InstanceModel(BaseData) reads back as
        // bald.
        pbd.grassName = grassObject != null ? grassObject.name : string.Empty;
        for (int i = 0; i < decorateObjects.Count; i++)
        {
            // The decorations list on the configurable's data is appended to, with each
            // decoration's name and index.
            pbd.decorates.Add(new DecorateInfo() { grassName = decorateObjects[i].name, grassIndex = decorateObjects[i].index });
        }
        pbd.skinId = config.ID > 0 ? config.ID : partGUID * -1;
        return pbd;
    }

    /// <summary>
    /// Rebuilds a part from saved data instead of rolling: the saved prefab, grass and decorations
    /// are pulled from the pool by name.
    /// </summary>
    public void InstanceModel(BaseData baseData)
    {
        InitModel(baseData.prefabName);
        state = PartState.normal;
        // Saved grass means normal state and no grass means bald, so the saved look is kept
        // without checking neighbours.
        if (baseData.grassName != null && baseData.grassName != string.Empty)
        {
            grassObject = InitObject(baseData.grassName);
            if (grassObject != null)
            {
                // Grass is parented to the model object; decorations below are parented to the
                // part itself.
                grassObject.GetComponent<WallDecorate>().SetParent(rawObj.transform);
            }
        }
        else
        {
            state = PartState.bald;
        }
        for (int i = 0; i < baseData.decorates.Count; i++)
        {
            GameObject decorateObject = InitObject(baseData.decorates[i].grassName);
            if (decorateObject == null) { continue; }
            WallDecorate wallDecorate = decorateObject.GetComponent<WallDecorate>();
            wallDecorate.SetParent(transform, baseData.decorates[i].grassIndex);
            decorateObjects.Add(wallDecorate);
        }
    }
    /// <summary>
    /// Removes decorations whose IsAstrict reports a conflict at this position, as judged by the
    /// neighbour check DecorateDetection.
    /// </summary>
    void DecorateAdjust()
    {
        for (int i = 0; i < decorateObjects.Count; i++)
        {
            if (decorateObjects[i].IsAstrict(myPos, new WallDecorate.IsOwnPart(DecorateDetection)))
            {
                DeleObj(decorateObjects[i].gameObject);
                decorateObjects.RemoveAt(i);
                // Steps back so the element shifted into slot i by RemoveAt is still tested.
                i--;
            }

        }
    }
    /// <summary>
    /// 当编辑器用的有自己的模式系统，所以这个不应该强行做成实时刷新
    /// </summary>
    public void InstanceModel()
    {
        // Parts with GUID 2 or lower use config.partName directly, with no rolls, grass or
        // decorations, and keep their existing model.
        if (partGUID <= 2)
        {
            if (rawObj == null)
            {
                InitModel(config.partName);
            }
            return;
        }
        if (CustomExtension.Equally(myPos, new Vector2(-1, -1)))
        {
            CalculatePositions();
        }
        PartState newState = PartState.Null;
        // SelectModeName also sets newState to normal or bald from the part above.
        string modeName = SelectModeName(ref newState);
        DecorateAdjust();
        // Stops with no model name (config.ID 0). It also stops when the state is unchanged and a
        // model exists, so repeated refreshes do not re-roll a stable part.
        if (modeName == null || (state == newState && rawObj != null))
        {
            return;
        }
        string grassName = GetGrassName(newState);
        string[] decorateName = GetDecorateName();
        // Grass and decoration names are rolled before state changes; GetGrassName receives
        // newState directly.
        state = newState;
        DeleObj(rawObj);
        InitModel(modeName);
        m_configurable = null;//重算
        //草的生成
        if (grassName == null || newState == PartState.normal)
        {
            if (grassObject != null)
            {
                DeleObj(grassObject);
                grassObject = null;
            }
            if (grassName != null)
            {
                grassObject = InitObject(grassName);
                if (grassObject != null)
                {
                    grassObject.GetComponent<WallDecorate>().SetParent(rawObj.transform);
                }
            }
        }
        //装饰物的生成
        if (decorateName != null)
        {
            for (int i = 0; i < decorateObjects.Count; i++)
            {
                DeleObj(decorateObjects[i].gameObject);
            }
            decorateObjects.Clear();
            for (int i = 0; i < decorateName.Length; i++)
            {
                GameObject decorateObject = InitObject(decorateName[i]);
                if (decorateObject == null) { continue; }
                WallDecorate wallDecorate = decorateObject.GetComponent<WallDecorate>();
                // A newly rolled decoration that conflicts with neighbours goes straight back to
                // the pool under its name.
                if (wallDecorate.IsAstrict(myPos, new WallDecorate.IsOwnPart(DecorateDetection)))
                {
                    Singleton<ObjectPoolManager>.Instance.Recycle(decorateName[i], wallDecorate.gameObject.GetHashCode());
                }
                else
                {
                    wallDecorate.SetParent(transform);
                    decorateObjects.Add(wallDecorate);
                }
            }
        }
    }
    /// <summary>
    /// Passed to WallDecorate as its IsOwnPart delegate; true when the part controller has any part
    /// at that position.
    /// </summary>
    bool DecorateDetection(Vector2 pos)
    {
        return CustomEditorLevelManager.instance.partCtl.IsExistPart(pos);
    }
    /// <summary>
    /// On a missing model, the name is logged as an error and rawObj becomes null, which makes the
    /// next InstanceModel rebuild.
    /// </summary>
    void InitModel(string modeName)
    {
        GameObject partObject = InitObject(modeName);
        if (partObject == null)
        {
            Debug.LogError(modeName);
            rawObj = null;
            return;
        }
        partObject.transform.SetParent(transform);
        partObject.transform.localPosition = Vector3.zero;
        rawObj = partObject;
    }

    GameObject InitObject(string modeName)
    {
        if (modeName == null || modeName == string.Empty)
        {
            return null;
        }
        GameObject modeGameObject = CustomEditorLevelManager.instance.partCtl.GetPatrModel(modeName);
        if (modeGameObject == null)
        {
            Debug.Log("没有模型" + modeName);
            return null;
        }
        // The object is renamed to the requested model name because DeleObj recycles by obj.name.
        modeGameObject.name = modeName;
        modeGameObject.SetActive(true);
        return modeGameObject;
    }
    /// <summary>
    /// Picks an entry by weight against a roll in 0..99 and returns its 1-based index. Example:
    /// weights {30,70} with roll 45 give 30 &lt; 45, then 100 &gt;= 45, so 2 is returned. It
    /// returns -1 for null, empty, or weights whose running sum stays below the roll.
    /// </summary>
    public int GetRandomIndex(int[] data)
    {
        if (data == null || data.Length <= 0)
        {
            return -1;
        }
        var weightValue = UnityEngine.Random.Range(0, 100);
        var weightSum = 0;
        var resultIndex = 0;

        for (int i = 0; i < data.Length; i++)
        {
            // The index is incremented before the test, so the first entry returns 1 and no roll
            // returns 0.
            resultIndex = resultIndex + 1;
            weightSum = weightSum + data[i];
            if (weightSum >= weightValue)
            {
                return resultIndex;
            }
        }
        return -1;
    }
    /// <summary>
    /// Bald parts never get grass. Otherwise the name is partName + "_Grass_" + index, and Balance
    /// levels use the balance weights with a "_Left_Grass_" or "_Right_Grass_" infix.
    /// </summary>
    string GetGrassName(PartState state)
    {
        if (state == PartState.bald) { return null; }
        var weights = config.grass;
        string grassName = "_Grass_";
        if (CustomEditorLevelManager.instance.LevelType == GlobalConfig.LevelType.Balance)
        {
            weights = config.balanceGrass;
            // Splits the grid in halves. Example: with wide 10 the threshold is 4.5, so x 4 counts
            // as left and x 5 as right.
            if (pos.x < CustomEditorLevelManager.instance.wide / 2 - .5f)
            {
                grassName = "_Left_Grass_";
            }
            else
            {
                grassName = "_Right_Grass_";
            }
        }
        int index = GetRandomIndex(weights);
        // GetRandomIndex gives 1 or more on success, so this only rejects its -1 failure.
        if (index <= 0)
        {
            return null;
        }
        return config.partName + grassName + index;
    }
    /// <summary>
    /// Rolls up to three decorations, one each for the up, down and angle slots, using balance
    /// weights in Balance levels. A slot whose roll fails is left out, so the array holds zero to
    /// three names.
    /// </summary>
    string[] GetDecorateName()
    {
        var reuslt = new List<string>();
        string decorateName = "_Decorate_Up_";
        if (CustomEditorLevelManager.instance.LevelType == GlobalConfig.LevelType.Balance)
        {
            decorateName = GetDecorateName(config.balanceUpDecorate, decorateName);
        }
        else
        {
            decorateName = GetDecorateName(config.upDecorate, decorateName);
        }
        if (decorateName != null)
        {
            reuslt.Add(decorateName);
        }

        decorateName = "_Decorate_Down_";
        if (CustomEditorLevelManager.instance.LevelType == GlobalConfig.LevelType.Balance)
        {
            decorateName = GetDecorateName(config.balanceDownDecorate, decorateName);
        }
        else
        {
            decorateName = GetDecorateName(config.downDecorate, decorateName);
        }
        if (decorateName != null)
        {
            reuslt.Add(decorateName);
        }

        decorateName = "_Decorate_Angle_";
        if (CustomEditorLevelManager.instance.LevelType == GlobalConfig.LevelType.Balance)
        {
            decorateName = GetDecorateName(config.balanceAngleDecorate, decorateName);
        }
        else
        {
            decorateName = GetDecorateName(config.angleDecorate, decorateName);
        }
        if (decorateName != null)
        {
            reuslt.Add(decorateName);
        }
        return reuslt.ToArray();
    }
    /// <summary>
    /// Builds partName + infix + index, putting "_Left" or "_Right" in front of the infix in
    /// Balance levels. Example: index 3 on the left gives partName + "_Left_Decorate_Up_3".
    /// </summary>
    string GetDecorateName(int[] weights, string decorateName)
    {
        var index = GetRandomIndex(weights);
        if (index >= 0)
        {
            if (CustomEditorLevelManager.instance.LevelType == GlobalConfig.LevelType.Balance)
            {
                if (pos.x < CustomEditorLevelManager.instance.wide / 2 - .5f)
                {
                    decorateName = "_Left" + decorateName;
                }
                else
                {
                    decorateName = "_Right" + decorateName;
                }
            }
            return config.partName + decorateName + index;
        }
        return null;
    }
    /// <summary>
    /// Chooses the wall model name and reports normal or bald through state. Only a part directly
    /// above (one cell up) with a GUID above 2 and the same brush type counts as a neighbour.
    /// </summary>
    string SelectModeName(ref PartState state)
    {//config.ID == 0**不存在 
        // A config ID of 0 means no model; InstanceModel then leaves the part unchanged.
        if (config.ID == 0) { return null; }
        var tPart = CustomEditorLevelManager.instance.partCtl.GetPartObj(myPos + Vector2.up);
        tPart = tPart == null || tPart.partGUID <= 2 || tPart.config.brushType != config.brushType ? null : tPart;
        int[] weights = null;
        string wallName = "_Wall_";
        if (CustomEditorLevelManager.instance.LevelType == GlobalConfig.LevelType.Balance)
        {
            if (pos.x < CustomEditorLevelManager.instance.wide / 2 - .5f)
            {
                wallName = "_Left_Wall_";
            }
            else
            {
                wallName = "_Right_Wall_";
            }
            weights = config.balanceWall;
        }
        else
        {
            weights = config.wall;
        }
        // Repeats the brush test above and also excludes the part finding itself at that position.
        bool tHave = tPart != null && tPart != this && tPart.config.brushType == config.brushType;

        if (tHave)
        {
            state = PartState.bald;
            // Bald weights replace the wall weights only when configured; without them the bald
            // state keeps the wall weights and wall infix.
            if (CustomEditorLevelManager.instance.LevelType == GlobalConfig.LevelType.Balance && config.balanceBald != null)
            {
                weights = config.balanceBald;
                if (pos.x < CustomEditorLevelManager.instance.wide / 2 - .5f)
                {
                    wallName = "_Left_Bald_";
                }
                else
                {
                    wallName = "_Right_Bald_";
                }
            }
            else if (config.bald != null)
            {
                wallName = "_Bald_";
                weights = config.bald;
            }
            // The first bald roll depends on config.wall being set. When it is missing or the roll
            // fails, the same weights are rolled again below.
            if (config.wall != null)
            {
                int resultIndex = GetRandomIndex(weights);
                if (resultIndex >= 0)
                {
                    return config.partName + wallName + resultIndex;
                }
            }

        }
        else
        {
            state = PartState.normal;
        }
        if (weights != null)
        {
            int resultIndex = GetRandomIndex(weights);
            if (resultIndex >= 0)
            {
                return config.partName + wallName + resultIndex;
            }
        }
        // Falls back to the bare part name when no weights exist or every roll fails.
        return config.partName + string.Empty;
    }

    /// <summary>
    /// 计算自己的位置
    /// </summary>
    public void CalculatePositions()
    {
        // The part's own cell comes from GetTransformV2 and is stored in myPos, which the
        // neighbour lookup and left/right split use.
        Vector2 pos = transform.GetTransformV2();
        myPos = pos;
        positions.Clear();
        positions.Add(pos);
        if (extraOff != null)
        {
            for (int i = 0; i < extraOff.Length; i++)
            {
                // Offsets are local to the part, so rotation and scale apply before IntV2 converts
                // them to grid cells.
                Vector2 v2 = transform.TransformPoint(extraOff[i]);
                positions.Add(v2.IntV2());
            }
        }
    }
    /// <summary>
    /// 移动位置信息
    /// </summary>
    public void MoveUndo()
    {
        CalculatePositions();
    }
    /// <summary>
    /// Returns the live list, so callers see later recalculations and any changes they make alter
    /// this part's cells.
    /// </summary>
    public List<Vector2> GetPositions()
    {
        return positions;
    }
    /// <summary>
    /// Null objects are skipped; others go back to the pool under their name and are detached from
    /// the part.
    /// </summary>
    void DeleObj(GameObject obj)
    {
        if (obj != null)
        {
            Singleton<ObjectPoolManager>.Instance.Recycle(obj.name, obj.GetHashCode());
            obj.transform.parent = null;
        }
    }
    /// <summary>
    /// Recycles the model, grass and every decoration, then clears the references and configurable
    /// cache, leaving no rendered model.
    /// </summary>
    void DeleteBehave()
    {
        DeleObj(rawObj);
        DeleObj(grassObject);
        for (int i = 0, imax = decorateObjects.Count; i < imax; i++)
        {
            DeleObj(decorateObjects[i].gameObject);
        }
        grassObject = null;
        decorateObjects.Clear();
        m_configurable = null;
    }
    public void DeletePart()
    {
        // Pooled children are recycled before the part's GameObject is destroyed.
        DeleteBehave();
        Destroy(gameObject);
    }

    public void ShowSelect()
    {
    }
    public void HidSelect()
    {
    }
    public bool IsChecked(Vector2 inputPos)
    {
        // The input goes through IntV2 first so it matches how CalculatePositions stored the
        // cells.
        inputPos = inputPos.IntV2();
        for (int i = 0, imax = positions.Count; i < imax; i++)
        {
            if (CustomExtension.Equally(positions[i], inputPos))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True when any cell of the target matches any cell of this part. Comparing the part to
    /// itself, or to a GUID in excludePartGUID, always gives false.
    /// </summary>
    public bool IsChecked(PartObj targte)
    {
        if (targte == this) { return false; }
        if (excludePartGUID.Contains(targte.partGUID)) { return false; }
        for (int i = 0; i < targte.positions.Count; i++)
        {
            for (int j = 0; j < positions.Count; j++)
            {
                if (CustomExtension.Equally(targte.positions[i], positions[j]))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public void MoveRanderPart(Vector3 pos)
    {
        // Only the transform moves here; the cells stay as they were until CalculatePositions runs
        // again.
        transform.position = pos;
    }
    #region 控制操作
    public void OnClickPart()
    {
        // Only gate parts in Gravity levels register a rotate undo when clicked.
        if (configurable is Gate && CustomEditorLevelManager.instance.LevelType == GlobalConfig.LevelType.Gravity)
        {
            CustomEditorLevelManager.instance.undoManager.RegisterRotateUndo(this);
        }
    }
    /// <summary>
    /// Rotates the gate about the world point of the configurable's local (0.5, 0.5): 90° for
    /// Right, 270° for Left, 180° for Up. Any other gravity leaves it unrotated and keeps the old
    /// cells.
    /// </summary>
    public void InitGateRota(GlobalConfig.Gravity gravity)
    {
        var pv3 = configurable.transform.TransformPoint(new Vector3(.5f, .5f, 0));
        switch (gravity)
        {
            case GlobalConfig.Gravity.Right:
                transform.RotateAround(pv3, Vector3.forward, 90);
                CalculatePositions();
                break;
            case GlobalConfig.Gravity.Left:
                transform.RotateAround(pv3, Vector3.forward, 270);
                CalculatePositions();
                break;
            case GlobalConfig.Gravity.Up:
                transform.RotateAround(pv3, Vector3.forward, 180);
                CalculatePositions();
                break;
            default:
                break;
        }
    }
    public enum PartState
    {
        Null = 0,
        normal = 1,
        bald = 2
    }
    #endregion
}
