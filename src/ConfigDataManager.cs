using System;
using System.Collections.Generic;
using Excel2Json;
using LitJson;
using UnityEngine;
using Utility;

/// <summary>
/// The config tables (Excel2Json). Each table is the text asset "ClassName.json" in the bundles:
/// a JSON array of rows, keyed by ID.
/// </summary>
public class ConfigDataManager : Singleton<ConfigDataManager>
{
    private Dictionary<Type, object> tables = new Dictionary<Type, object>();

    /// <summary>
    /// Loads every table; a table missing from the manifest stays empty.
    /// </summary>
    public void Init(Action callBack)
    {
        LoadResourceTaskGroup group = SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetsGroup(callBack);
        LoadTable<LevelConfig>(group);
        LoadTable<StageConfig>(group);
        LoadTable<ShopConfig>(group);
        LoadTable<LevelSkinConfig>(group);
        LoadTable<EditorLevelConfig>(group);
        LoadTable<LanguageConfig>(group);
        LoadTable<ConstantConfig>(group);
        LoadTable<QRcodeStrMatConfig>(group);
        group.StartUpdate();
    }

    private void LoadTable<T>(LoadResourceTaskGroup group) where T : ConfigBase
    {
        tables[typeof(T)] = new List<T>();
        string assetName = typeof(T).Name + ".json";
        if (!SingletonMonoBehaviour<AssetsManagerFor5>.Instance.IsExistAsset(assetName))
        {
            return;
        }
        group.AddTask(SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(assetName, (obj, userData) =>
        {
            tables[typeof(T)] = JsonMapper.ToObject<List<T>>(((TextAsset)obj).text);
        }));
    }

    /// <summary>
    /// The row with this ID, or null.
    /// </summary>
    public T GetConfigData<T>(int id) where T : ConfigBase
    {
        List<T> rows = GetConfigDataDictionary<T>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].ID == id)
            {
                return rows[i];
            }
        }
        return null;
    }

    /// <summary>
    /// All rows of the table, in file order, in a new list: a caller may change the list without
    /// changing the table.
    /// </summary>
    public List<T> GetConfigDataDictionary<T>() where T : ConfigBase
    {
        object rows;
        if (tables.TryGetValue(typeof(T), out rows))
        {
            return new List<T>((List<T>)rows);
        }
        return new List<T>();
    }
}
