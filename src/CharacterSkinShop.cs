/*
 * Builds a list of pooled item views, one per skin config. On the first open, InitSkinShopData
 * filters the skin configs and shop configs into skinLst and skinGoodsLst. Every open then calls
 * ShowSkins, which pairs each skin with its shop entry and passes both, with this shop, to a
 * CharacterSkinShopItem. Items write back into curSelected, so the shop also holds which item
 * shows the equipped state.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility;
using Excel2Json;

public class CharacterSkinShop : MonoBehaviour
{
    public Transform grids;
    /// <summary>
    /// Set by CharacterSkinShopItem when an item shows the equipped state. It is read when
    /// switching so the previous item can be reset.
    /// </summary>
    public CharacterSkinShopItem curSelected;
    public GameObject orginItemPrefab;
    public List<LevelSkinConfig> skinLst = new List<LevelSkinConfig>();
    private List<ShopConfig> skinGoodsLst = new List<ShopConfig>();
    private bool isInitData;

    public void CloseShop()
    {
        gameObject.SetActive(false);
    }

    public void OpenShop()
    {
        gameObject.SetActive(true);
        // The config lists are filled only once; later opens reuse them and only rebuild the item
        // views.
        if (isInitData == false)
        {
            InitSkinShopData();
        }
        OnOpen();
    }
    void OnOpen()
    {
        ShowSkins();
    }

    private void OnDestroy()
    {
        ObjectPoolManager.Instance.ClosePool(orginItemPrefab.name);
    }

    /// <summary>
    /// 加载商店皮肤砾石
    /// </summary>
    void ShowSkins()
    {
        // Returns every item view from the earlier open to the pool, so reopening does not stack
        // duplicates under grids.
        ObjectPoolManager.Instance.DormantPool(orginItemPrefab.name);
        for (int i = 0; i < skinLst.Count; i++)
        {
            IPoolObject iPool = ObjectPoolManager.Instance.Acquire(orginItemPrefab, grids);
            ShopConfig shopConfig = new ShopConfig();
            // Scans every entry, and if several match, the last one wins. With no match the item
            // gets a new empty ShopConfig. extraValue is non-null here because InitSkinShopData
            // skipped entries where it was null.
            for (int j = 0; j < skinGoodsLst.Count; j++)
            {
                var EV = skinGoodsLst[j].extraValue;
                if (EV[1] == skinLst[i].ID)
                {
                    shopConfig = skinGoodsLst[j];
                }
            }
            iPool.myTran.GetComponent<CharacterSkinShopItem>().ShowItem(skinLst[i], shopConfig, this);
        }
        grids.GetComponent<UIGrid>().repositionNow = true;
        grids.GetComponent<UIGrid>().Reposition();
    }

    public void InitSkinShopData()
    {
        // Besides skipping the reload, the guard stops repeat calls from appending the same
        // configs to skinLst again.
        if (isInitData == false)
        {
            List<LevelSkinConfig> skinList = ConfigDataManager.Instance.GetConfigDataDictionary<LevelSkinConfig>();
            List<ShopConfig> cfgLst = ConfigDataManager.Instance.GetConfigDataDictionary<ShopConfig>();
            for (int i = 0; i < skinList.Count; i++)
            {
                LevelSkinConfig skinConfig = skinList[i];
                if (skinConfig.brushType == 5)
                {
                    skinLst.Add(skinConfig);
                }
            }

            for (int i = 0; i < cfgLst.Count; i++)
            {
                var EV = cfgLst[i].extraValue;
                if (EV == null)
                {
                    continue;
                }

                if (EV[0] == 5)
                    skinGoodsLst.Add(cfgLst[i]);
            }

            isInitData = true;
        }
    }
}
