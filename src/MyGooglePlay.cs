using System;
using System.Collections.Generic;
using Excel2Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Utility;

/// <summary>
/// The Google Play store through Unity IAP: the real-money items of the shop table are its
/// products; a purchase reports its outcome through the callback of BuyItem.
/// </summary>
public class MyGooglePlay : PlayBasice, IStoreListener
{
    private IStoreController controller;
    private Action<bool> buyCallBack;
    private ShopConfig buyConfig;

    public override void InitPlay()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        List<ShopConfig> configs = Singleton<ConfigDataManager>.Instance.GetConfigDataDictionary<ShopConfig>();
        for (int i = 0; i < configs.Count; i++)
        {
            // pricetype 3: 充值
            if (configs[i].pricetype == 3)
            {
                builder.AddProduct(configs[i].googleItemId, ProductType.Consumable);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public override bool IsCanBuy(string productId)
    {
        return GetProduct(productId) != null;
    }

    /// <summary>
    /// The store's product, or null before the store is ready or for an unknown id.
    /// </summary>
    public Product GetProduct(string productId)
    {
        return controller == null ? null : controller.products.WithID(productId);
    }

    public override bool BuyItem(ShopConfig shopConfig, string massge, Action<bool> callBack)
    {
        buyCallBack = callBack;
        buyConfig = shopConfig;
        controller.InitiatePurchase(shopConfig.googleItemId);
        return true;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("商店初始化失败 " + error);
    }

    /// <summary>
    /// Paid: the item is granted here, as BuyResponse grants what the server sold.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Singleton<PlayerMgr>.Instance.playerItemMar.BuyLogic(buyConfig);
        EndBuy(true);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("购买失败 " + failureReason);
        EndBuy(false);
    }

    private void EndBuy(bool isBuySuccess)
    {
        Action<bool> callBack = buyCallBack;
        buyCallBack = null;
        if (callBack != null)
        {
            callBack(isBuySuccess);
        }
    }
}
