/*
 * Runs the editor shop popup. It loads the panel from a bundle, caches the shop config list in
 * PreInit, and fills a pooled grid of EditorShopItemWidget rows for one tab at a time: recommended
 * entries, skins filtered by type, or coin entries. Each tab switch first puts every existing row
 * to sleep, then acquires one row per enabled config that matches and repositions the grid. It
 * also keeps a shopping cart list shared with its caller and with the cart panel. The count label
 * is updated when the ShoppingSucceed event removes a bought entry or when a completed cart
 * purchase clears the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utility;
using ShopConfig = Excel2Json.ShopConfig;

/// <summary>
/// 编辑器商店界面
/// </summary>
public class EditorShopPanel : UIPanelDecorator
{

    public GameObject widgetObj;
    public UIGrid itemRoot;
    public UIScrollView scrollView;
    public GameObject skinButtonObj;
    public UILabel shoppingCountLabel;
    public UILabel currCoinLabel;
    public ToggleGurop tagToggleGurop;
    public ToggleGurop skinToggleType;
    public Transform tweenObjcet;

    EditorShopItemWidget currWidget;

    /// <summary>
    /// Filled once in PreInit, then scanned by every tab to pick the entries it shows.
    /// </summary>
    List<ShopConfig> shopConfig;

    GlobalConfig.SkinType skinType;

    /// <summary>
    /// 购物车里面的物品
    /// </summary>
    List<ShopConfig> shoppingCartItems = new List<ShopConfig>();
    public static void OpenShopPanel(System.Action<EditorShopPanel> loadEnd)
    {
        // The loaded decorator is cast to this panel and passed to loadEnd, which may be null.
        UIManager.Instance.OpenPanelFromBundle("EditorShopPanel", PanelOpenType.PopUp, false, upd =>
        {
            EditorShopPanel panel = upd as EditorShopPanel;
            if (loadEnd != null)
            {
                loadEnd(panel);
            }
    });
    }
    protected override void OnOpen()
    {
        gameObject.SetActive(true);
        TweenerTools.Instance.OpenTween(() =>
        {
        }, tweenObjcet, true);
    }

    /// <summary>
    /// 显示购物车中的东西
    /// </summary>
    /// <param name="shoppingCartItems"></param>
    public void ShowShopping(List<ShopConfig> shoppingCartItems)
    {
        // Keeps the caller's list itself, not a copy, so removals made here and in the cart panel
        // are seen by the caller; the recommended tab is shown first.
        this.shoppingCartItems = shoppingCartItems;
        currCoinLabel.text = PlayerMgr.Instance.GoldMgr.GetGoldCount().ToString();
        shoppingCountLabel.text = shoppingCartItems.Count.ToString();
        ClickReferralItem();
    }

    /// <summary>
    /// 销毁时
    /// </summary>
    protected override void OnDestruct()
    {
        // Releases the row pool by its prefab name and removes the listener added in PreInit.
        ObjectPoolManager.Instance.ClosePool(widgetObj.name);
        EventManager.Instance.RemoveEventListener(EventID.ShoppingSucceed, ShoppingSucceed);
    }

    /// <summary>
    /// 预先初始化界面
    /// </summary>
    protected override void PreInit()
    {
        shopConfig = ConfigDataManager.Instance.GetConfigDataDictionary<ShopConfig>();
        ConfigDataManager.Instance.GetConfigData<ShopConfig>(1);
        EventManager.Instance.AddEventListener(EventID.ShoppingSucceed, ShoppingSucceed);
    }
    /// <summary>
    /// 购物成功后
    /// </summary>
    /// <param name="data"></param>
    void ShoppingSucceed(params object[] data)
    {
        // Expects the bought ShopConfig as the first event argument; only the first cart entry
        // with the same ID is removed, so a duplicate stays in the cart.
        ShopConfig shop = (ShopConfig)data[0];
        for (int i = 0; i < shoppingCartItems.Count; i++)
        {
            if (shoppingCartItems[i].ID == shop.ID)
            {
                shoppingCartItems.RemoveAt(i);
                break;
            }
        }
        shoppingCountLabel.text = shoppingCartItems.Count.ToString();
    }
    /// <summary>
    /// 从对象池中取得一个物体
    /// </summary>
    /// <returns></returns>
    EditorShopItemWidget GetItemWidget()
    {
        return ObjectPoolManager.Instance.Acquire(widgetObj, itemRoot.transform) as EditorShopItemWidget;
    }
    /// <summary>
    /// 回收所有显示的物体
    /// </summary>
    void CloseWidget()
    {
        // Hides the skin type buttons, which only ShowSkinItem turns back on, and sends every
        // pooled row to sleep.
        skinButtonObj.SetActive(false);
        ObjectPoolManager.Instance.DormantPool(widgetObj.name);
    }

    /// <summary>
    /// 点击推荐的物体
    /// </summary>
    public void ClickReferralItem()
    {
        CloseWidget();
        for (int i = 0; i < shopConfig.Count; i++)
        {
            if (shopConfig[i].isReferral == 1)
            {
                SetWidget(shopConfig[i]);
            }
        }
        Reposition();
        // Toggle indices 0, 1 and 2 mark the recommended, skin and coin tabs.
        tagToggleGurop.SelectTc(0);
    }

    /// <summary>
    /// 点击皮肤物体
    /// </summary>
    public void ClickSkinItem()
    {
        // Entering the skins tab resets the filter to All and selects the first skin type toggle.
        skinType = GlobalConfig.SkinType.All;
        ShowSkinItem();
        tagToggleGurop.SelectTc(1);
        skinToggleType.SelectTc(0);
    }
    /// <summary>
    /// 点击金币的物体
    /// </summary>
    public void ClickCoinItem()
    {
        CloseWidget();
        for (int i = 0; i < shopConfig.Count; i++)
        {
            if (shopConfig[i].page == 1)
            {
                SetWidget(shopConfig[i]);
            }
        }
        Reposition();
        tagToggleGurop.SelectTc(2);
    }
    /// <summary>
    /// 重置视口中物体的顺序
    /// </summary>
    void Reposition()
    {
        // repositionNow makes the grid lay out the newly acquired rows, and the scroll view is
        // moved back to its start.
        itemRoot.repositionNow = true;
        itemRoot.Reposition();
        scrollView.ResetPosition();
    }
    void ShowSkinItem()
    {
        CloseWidget();
        skinButtonObj.SetActive(true);

        for (int i = 0; i < shopConfig.Count; ++i)
        {
            if (shopConfig[i].type == 6)
            {
                // extraValue[0] holds the skin type, and filter All lets every type pass this
                // check, but type 5 is still skipped; for example, with filter All, entries with
                // values 2 and 5 give one row for 2, and filter 2 shows only value 2.
                if (shopConfig[i].extraValue[0] !=  (int)skinType && skinType != GlobalConfig.SkinType.All)
                {
                    continue;
                }
                if (shopConfig[i].extraValue[0] == 5)
                {
                    continue;
                }
                SetWidget(shopConfig[i]);
            }
        }
        Reposition();
    }

    /// <summary>
    /// 设置每个widget对应的数据
    /// </summary>
    /// <param name="shopConfig"></param>
    void SetWidget(ShopConfig shopConfig)
    {
        // Entries with statu 0 are closed and get no row.
        if (shopConfig.statu == 0)//关闭状态
        {
            return;
        }
        EditorShopItemWidget itemWidget = GetItemWidget();//设置从对象池中取得的一个物体
        itemWidget.ShowItem(shopConfig);
    }

    public void ClickSkinType(GlobalConfig.SkinType skinType)
    {
        this.skinType = skinType;
        ShowSkinItem();
    }

    public void CloasShopPanel()
    {
        ClosePanel(true);
    }

    /// <summary>
    /// 打开购物车面板
    /// </summary>
    public void ClickCartPanel()
    {
        // The shop deactivates itself while the cart is open; when the cart closes, a purchase
        // empties the shared list and the label, and OnOpen shows the shop again with its tween.
        ShoppingCartPanel.OpenShoppingCart(shoppingCartItems, (panel) =>
        {
            ClosePanel();
        }, (isBuy) =>
        {
            if (isBuy)
            {
                shoppingCartItems.Clear();
                shoppingCountLabel.text = "0";
            }
            OnOpen();
        });
    }
    public void ClosePanel(bool isHint = false)
    {
        // The close tween plays first; with isHint true the panel is hidden for delayed
        // destruction, otherwise it is only deactivated so OnOpen can show it again, as the cart
        // flow does.
        TweenerTools.Instance.CloseTween(() =>
        {
            if (isHint)
            {
                UIManager.Instance.HidePanel(this, PanelHideType.DelayDestroy);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }, tweenObjcet);
    }
    /// <summary>
    /// 点击一个物品
    /// </summary>
    /// <param name="widget"></param>
    public void ClickItem(EditorShopItemWidget widget)
    {
        currWidget = widget;
    }
}
