/*
 * Fills a scroll list with one copy of the storeItem template per shop config and passes each
 * config's fields to StoreItem.SetItemInfo. Two helper methods map small ids to fixed label
 * strings.
 */
using UnityEngine;
using Excel2Json;
using System.Collections.Generic;
using Utility;

public class PNStoreView : MonoBehaviour
{
    public int type;
    public Transform itemParent;
    public StoreItem storeItem;

    public void InitScrollView(List<ShopConfig> configList)
    {
        foreach (var config in configList)
        {
            // Each copy is activated and given scale one after reparenting, so neither the
            // template's active state nor the parent's scale carries over.
            var go = GameObject.Instantiate(storeItem.gameObject);
            go.SetActive(true);
            go.transform.SetParent(itemParent);
            go.transform.localScale = Vector3.one;
            var storeItemView = go.GetComponent<StoreItem>();
            var isMaxNum = false;
            // IndexOf returns the first equal entry, so the flag goes to the item whose first
            // position is the list's last index. An empty list runs no iterations.
            if (configList.IndexOf(config) == configList.Count - 1)
            {
                isMaxNum = true;
            }
            storeItemView.SetItemInfo(config.ID, config.icon, config.num, config.title, config.tagIcon, config.price, config.icon, config.pricetype, isMaxNum);
        }
    }

    string GetStoreType(int id)
    {
        switch (id)
        {
            case 1:
                return "体力";
            case 2:
                return "金币";
            case 3:
                return "提示";
            case 4:
                return "去广告";
            default:
                return string.Empty;
        }
    }

    string GetStatuType(int id)
    {
        switch (id)
        {
            case 1:
                return "打折";
            case 2:
                return "热门";
            case 3:
                return "抢先";
        }
        return string.Empty;
    }
}
