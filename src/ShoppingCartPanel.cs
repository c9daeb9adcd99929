/*
 * Popup cart that lists shop configs as pooled widgets, lets the player select or deselect them
 * and buys the selection in one request. OpenShoppingCart loads the panel and calls
 * ShowShoppingCart, which fills buyItem and currBuyItem and totals the prices. Widgets report
 * selection changes through ClickItemSelect. Clearing checks gold and sends the purchase, then
 * either closes with true once nothing is left or rebuilds the cart from the unbought items; every
 * close reports through finishCallBack.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility;
using Excel2Json;
using Proto;
/// <summary>
/// 购物车购买的面板
/// </summary>
public class ShoppingCartPanel : UIPanelDecorator
{
    /// <summary>
    /// 存放所有子的itemWidget对象
    /// </summary>
    public GameObject widgetObj;
    /// <summary>
    /// 子类按照排序排放的Root节点
    /// </summary>
    public UIGrid rootGrid;
    /// <summary>
    /// 购物车的总价格文字显示
    /// </summary>
    public UILabel totalCoinLabel;
    /// <summary>
    /// 当前拥有金币的列表
    /// </summary>
    public UILabel currCoinLabel;
    /// <summary>
    /// 整个panel的父节点
    /// </summary>
    public Transform tweenObj;
    /// <summary>
    /// 要购买的物品
    /// </summary>
    public List<ShopConfig> buyItem = new List<ShopConfig>();
    /// <summary>
    /// 用于记录当前显示的所有物品（用于记录迭代过程中，发生购买后的数据结构问题）
    /// </summary>
    List<ShopConfig> currBuyItem = new List<ShopConfig>();
    /// <summary>
    /// 所有的ItemWidgert;
    /// </summary>
    public List<ShoppingCartItemWidget> allWidget = new List<ShoppingCartItemWidget>();
    /// <summary>
    /// 总价
    /// </summary>
    private int totalCoin;
    /// <summary>
    /// 关闭面板的回调
    /// </summary>
    private System.Action<bool> finishCallBack;
    /// <summary>
    /// panelCallBack runs after ShowShoppingCart, so callers see a filled cart; it may be null.
    /// </summary>
    public static void OpenShoppingCart(List<ShopConfig> shopConfigs, System.Action<ShoppingCartPanel> panelCallBack, System.Action<bool> finishCallBack)
    {
        UIManager.Instance.OpenPanelFromBundle("ShoppingCartPanel", PanelOpenType.PopUp, false, (UIPanelDecorator upd) =>
        {
            ShoppingCartPanel panel = upd as ShoppingCartPanel;
            panel.ShowShoppingCart(shopConfigs, finishCallBack);
            if (panelCallBack != null)
            {
                panelCallBack(panel);
            }
        });
    }

    protected override void OnDestruct()
    {
        ObjectPoolManager.Instance.ClosePool(widgetObj.name);
    }
    /// <summary>
    /// 当ItemWidget选择发生变化的时候，调用此接口
    /// </summary>
    /// <param name="shop"></param>
    /// <param name="isSelect"></param>
    public void ClickItemSelect(ShopConfig shop, bool isSelect)
    {
        // Deselecting subtracts the price of the first entry with the same ID and removes only
        // that one. Selecting appends without checking for an existing entry. Example: items
        // priced 100 and 50 give a total of 150, and deselecting the 50 one leaves 100.
        if (isSelect == false)
        {
            for (int i = 0; i < buyItem.Count; ++i)
            {
                if (shop.ID == buyItem[i].ID)
                {
                    totalCoin -= buyItem[i].price;
                    buyItem.RemoveAt(i);
                    --i;
                    break;
                }
            }
        }
        else
        {
            buyItem.Add(shop);
            totalCoin += shop.price;
        }
        ShowLabel();
    }
    /// <summary>
    /// 显示价格标签
    /// </summary>
    private void ShowLabel()
    {
        totalCoinLabel.text = totalCoin.ToString();
    }

    protected override void OnOpen()
    {
        TweenerTools.Instance.OpenTween(delegate ()
        {
        }, tweenObj, true);
    }
    /// <summary>
    /// 显示购物车的Panel
    /// </summary>
    /// <param name="shopConfigs"></param>
    public void ShowShoppingCart(List<ShopConfig> shopConfigs, System.Action<bool> finishCallBack)
    {
        // Registers AndroidReturn for the back key.
        AndroidReturnKeyCtrl.Instance.UniquePush(AndroidReturn);
        this.finishCallBack = finishCallBack;
        currCoinLabel.text = PlayerMgr.Instance.GoldMgr.GetGoldCount().ToString();
        buyItem.Clear();
        currBuyItem.Clear();
        buyItem.AddRange(shopConfigs);
        currBuyItem.AddRange(shopConfigs);
        allWidget.Clear();
        // Returns widgets from an earlier fill to the pool before acquiring new ones. Together
        // with restarting totalCoin at zero, this keeps a refill of the same panel from doubling
        // the list or the price.
        ObjectPoolManager.Instance.DormantPool(widgetObj.name);
        this.totalCoin = 0;
        for (int i = 0; i < shopConfigs.Count; ++i)
        {
            totalCoin += shopConfigs[i].price;
            ShoppingCartItemWidget widget = ObjectPoolManager.Instance.Acquire(widgetObj, rootGrid.transform) as ShoppingCartItemWidget;
            widget.ShowWidget(shopConfigs[i]);
            allWidget.Add(widget);
        }
        rootGrid.repositionNow = true;
        ShowLabel();
    }
    void AndroidReturn()
    {
        CloseShop(false);
    }

    void CloseShop(bool isBuy)
    {
        // The caller gets the result before the close tween starts; the panel is hidden with
        // delayed destroy only after the tween ends.
        if (finishCallBack != null)
        {
            finishCallBack(isBuy);
        }
        TweenerTools.Instance.CloseTween(delegate ()
        {
            UIManager.Instance.HidePanel(this, PanelHideType.DelayDestroy);
        }, tweenObj);
    }
    /// <summary>
    /// 全选
    /// </summary>
    public void AllSelect()
    {
        for (int i = 0; i < allWidget.Count; ++i)
        {
            allWidget[i].SelectItem();
        }
    }

    /// <summary>
    /// Closing by button also pops the back-key entry; the back key itself goes through CloseShop
    /// only.
    /// </summary>
    public void CloasPanel()
    {
        CallBackPanel(false);
    }

    void CallBackPanel(bool isBuy)
    {
        CloseShop(isBuy);
        AndroidReturnKeyCtrl.Instance.OnlyPop();
    }

    /// <summary>
    /// 点击批量购买的
    /// </summary>
    public void Clearing()
    {
        List<int> buyIdList = new List<int>();
        int coin = 0;
        for (int i = 0; i < buyItem.Count; ++i)
        {
            coin += buyItem[i].price;
            buyIdList.Add(buyItem[i].ID);
        }
        // With nothing selected, no request is sent.
        if (buyIdList.Count <= 0)
        {
            return;
        }
        // Prices are summed from the current selection. If gold is short, the coin tab of the
        // simple shop opens with a hint and nothing is sent.
        if (PlayerMgr.Instance.GoldMgr.GetGoldCount() < coin)
        {
            SimpleShopPanel.OpenSimpleShop(SimpleShopPanel.Tab.CoinTab, false, null);
            BubblingHintPanel.ShowBubbilingHint(1005055);
            return;
        }
        NetworkSendManager.Instance.SendShopBuy(buyIdList, delegate (ProtoResponseBasic proto)
        {
            if (proto.resultCode == (int)ResultCode.Succeed)
            {
                // Gold is deducted locally by the amount computed before the request was sent.
                PlayerMgr.Instance.GoldMgr.ExpendGold(coin);
                for (int i = 0; i < buyItem.Count; ++i)
                {
                    // currBuyItem tracks the items still shown; bought ones are removed so the
                    // rebuild below lists only the rest.
                    if (currBuyItem.Contains(buyItem[i]))
                    {
                        currBuyItem.Remove(buyItem[i]);
                    }
                    RTDataManager.Instance.StoreBuySomething(buyItem[i].ID);
                    EventManager.Instance.DispatchEvent(EventID.ShoppingSucceed, buyItem[i]);
                }
                if (currBuyItem.Count <= 0)
                {
                    CallBackPanel(true);
                }
                else
                {
                    // A copy is passed because ShowShoppingCart clears currBuyItem before adding
                    // from its argument. Passing currBuyItem itself would leave the cart empty.
                    List<ShopConfig> newConfig = new List<ShopConfig>();
                    newConfig.AddRange(currBuyItem);
                    ShowShoppingCart(newConfig, finishCallBack);
                }
            }
        });
    }
}
