/*
 * Holds the purchase data that StoreItem.SetItemInfo writes: item ID, price, payment type and the
 * owning row.
 */
using UnityEngine;
using Utility;

public class StoreBtnClick : MonoBehaviour
{
    //商店物品Id
    public int storeItemID;
    //物品价格
    public float price;
    //购买方式
    public int payType;
    //购买对象
    public StoreItem item;

}
