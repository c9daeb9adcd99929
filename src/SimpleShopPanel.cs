/*
 * Popup store panel that sorts ShopConfig rows into tabs and fills a grid with item views.
 * OpenSimpleShop loads the StorePanel bundle. In its callback it builds the tab lists once,
 * applies the editor or normal layout, and then calls SwitchTab. SwitchTab returns pooled items to
 * the pool, hides or shows the skin-specific objects, fills the grid from the chosen list and
 * resets the layout. Player skins are instantiated once and reused, while the other tabs use the
 * object pool keyed by the item prefab's name. A shopping cart list, counted in
 * shoppingCountLabel, is replaced by ShowShopping and shrinks when the ShoppingSucceed event
 * arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility;
using Excel2Json;

public class SimpleShopPanel : UIPanelDecorator
{
    /// <summary>
    /// SwitchTab takes these values, and SimpleShopTabBtn stores one of them per button.
    /// </summary>
    public enum Tab
    {
        HotTab,
        CoinTab,
        ItemTab,
        PlayerSkin,
        LevelSkin,
    }


    public UIScrollView scrollView;
    //SimpleShopTab
    public UIToggle toggleHot;
    public UIToggle toggleCoin;
    public UIToggle toggleItem;
    public UIToggle togglePlayerSkin;
    public UIToggle toggleLevelSkin;

    public GameObject orginItemPrefab;
    public Transform grids;
    public GameObject playerSkinObj;

    public GameObject itemTabObject;
    public UIGrid tabGrid;
    //购物车
    public GameObject cartObj;
    public GameObject playerObj;
    public UILabel shoppingCountLabel;
    /// <summary>
    /// Set by OpenSimpleShop. In editor mode the cart is shown and the item tab and player object
    /// are hidden; the normal mode does the reverse.
    /// </summary>
    public bool isEditor;

    public GameObject skinTypeObjcet;

    /// <summary>
    /// Filled once by InitSimpleShopData. The lists are not exclusive, so one config can appear in
    /// several of them.
    /// </summary>
    List<ShopConfig> hotTab = new List<ShopConfig>();
    List<ShopConfig> coinTab = new List<ShopConfig>();
    List<ShopConfig> itemTab = new List<ShopConfig>();

    List<ShopConfig> levelSkinConfig = new List<ShopConfig>();
    List<ShopConfig> playerSkinConfig = new List<ShopConfig>();

    /// <summary>
    /// ShowShopping replaces this with the caller's own list object, so removals in ShoppingSucceed
    /// also change that caller's list.
    /// </summary>
    List<ShopConfig> shoppingCartItems = new List<ShopConfig>();

    /// <summary>
    /// Player skin objects created by ShowPlayerSkin. Other tabs only deactivate them and never
    /// destroy them.
    /// </summary>
    List<GameObject> allPlayerSkinObjs = new List<GameObject>();
    /// <summary>
    /// Keeps InitSimpleShopData from adding the same configs again when the panel is reopened.
    /// </summary>
    bool isInitData = false;

    private UDPMain mainPanel;
    /// <summary>
    /// Filter for the level skin tab. It keeps the enum's default value until AlterShowLevelSkin
    /// changes it.
    /// </summary>
    private GlobalConfig.SkinType currShowLevelSkinType;

    public static void OpenSimpleShop(Tab tab, bool isEditor = false, System.Action<SimpleShopPanel> callBack = null)
    {
        SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle("StorePanel", PanelOpenType.PopUp, false,
                   (UIPanelDecorator upd) =>
                   {
                       SimpleShopPanel panel = upd as SimpleShopPanel;
                       // This must run before SwitchTab, which reads the tab lists it builds.
                       panel.InitSimpleShopData();
                       panel.isEditor = isEditor;
                       if (isEditor)
                       {
                           panel.itemTabObject.SetActive(false);
                           // The grid is repositioned right after the item tab is hidden or shown,
                           // so the remaining tab buttons are laid out again.
                           panel.tabGrid.repositionNow = true;
                           panel.tabGrid.Reposition();
                           panel.cartObj.SetActive(true);
                           panel.playerObj.SetActive(false);
                       }
                       else
                       {
                           panel.itemTabObject.SetActive(true);
                           panel.tabGrid.repositionNow = true;
                           panel.tabGrid.Reposition();
                           panel.cartObj.SetActive(false);
                           panel.playerObj.SetActive(true);
                       }
                       // The caller's callback runs after the tab is filled, so it receives a
                       // populated panel.
                       panel.SwitchTab(tab);
                       if (callBack != null)
                       {
                           callBack(panel);
                       }
                   });
    }

    protected override void PreInit()
    {

        // The listener added here is removed in OnDestruct.
        Singleton<EventManager>.Instance.AddEventListener(EventID.ShoppingSucceed, ShoppingSucceed);
    }

    protected override void OnDestruct()
    {
        base.OnDestruct();
        // The pool is keyed by the prefab name, the same key that DormantPool and Acquire use.
        Singleton<ObjectPoolManager>.Instance.ClosePool(orginItemPrefab.name);
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.ShoppingSucceed, ShoppingSucceed);
    }

    /// <summary>
    /// Sorts in ascending roder order. For example, roder 3 against 5 returns -1, so 3 comes first.
    /// Equal values return 0, and List.Sort is not stable, so rows with equal roder may end up in
    /// any order.
    /// </summary>
    public static int Roder(ShopConfig a, ShopConfig b)
    {
        if (a.roder > b.roder) return 1;
        else if (a.roder < b.roder) return -1;
        return 0;
    }

    public void ShowShopping(List<ShopConfig> shoppingCartItems)
    {
        this.shoppingCartItems = shoppingCartItems;
        shoppingCountLabel.text = shoppingCartItems.Count.ToString();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        mainPanel = UIManager.Instance.GetPanelDecorator<UDPMain>(true);

        // The main UI is hidden, and its black background enabled, while the shop is open.
        ToggleMainUI(false);

        TweenerTools.Instance.OpenTween(()=>{
            // CloseUI is registered with the return key controller inside the callback given to
            // OpenTween.
            AndroidReturnKeyCtrl.Instance.UniquePush(CloseUI);
        },transform,true);
        
    }

    
    /// <summary>
    /// The close button pops the entry that OnOpen pushed, then runs the same CloseUI that the
    /// return key uses.
    /// </summary>
    public void OnClickClose()
    {
        AndroidReturnKeyCtrl.Instance.OnlyPop();
        CloseUI();
    }

    public void CloseUI()
    {
        // The main UI is restored before the close tween starts; the panel is hidden with
        // DelayDestroy in the tween's callback.
        ToggleMainUI(true);
        TweenerTools.Instance.CloseTween(()=>{
            UIManager.Instance.HidePanel(this, PanelHideType.DelayDestroy);
        },transform);
        
    }

    /// <summary>
    /// true shows the main UI and disables the black background; false does the opposite. Without a
    /// main panel it only logs a warning.
    /// </summary>
    private void ToggleMainUI(bool isEnable)
    {
        if(mainPanel != null){        
            mainPanel.mainUIControl.SetMainUIActive(isEnable);
            mainPanel.blackBG.enabled = !isEnable;
        }else{
            Debug.LogWarning("为什么 在 打开 简单商店界面时，主界面未加载?");
        }
    }

    public void InitSimpleShopData()
    {
        if (!isInitData)
        {
            // A config built in code is added first. With type 6 and extraValue[0] of 5, it has
            // the same shape as the table rows sent to the player skin list, and it is sorted
            // together with them.
            ShopConfig playerSkinConfig = new ShopConfig();
            playerSkinConfig.extraValue = new int[] { 5, 14 };
            playerSkinConfig.statu = 1;
            playerSkinConfig.type = 6;
            playerSkinConfig.text = 1005093;
            this.playerSkinConfig.Add(playerSkinConfig);

            List<ShopConfig> all = Singleton<ConfigDataManager>.Instance.GetConfigDataDictionary<ShopConfig>();
            for (int i = 0; i < all.Count; i++)
            {
                ShopConfig shopConfig = all[i];

                // The tests are independent. A row with isReferral 1 and page 1, for example, goes
                // into both the hot and the coin lists.
                if (shopConfig.isReferral == 1)
                {
                    hotTab.Add(shopConfig);
                }
                if (shopConfig.page == 1)
                {
                    coinTab.Add(shopConfig);
                }
                if (shopConfig.page == 2)
                {
                    itemTab.Add(shopConfig);
                }
                // Type 6 rows are split on extraValue[0]: 5 means player skin, any other value
                // means level skin. These rows need a non-empty extraValue.
                if (shopConfig.type == 6)
                {
                    if (shopConfig.extraValue[0] != 5)
                    {
                        levelSkinConfig.Add(shopConfig);
                    }
                    else
                    {
                        this.playerSkinConfig.Add(shopConfig);
                    }
                }
            }
            //排序
            itemTab.Sort(Roder);
            coinTab.Sort(Roder);
            hotTab.Sort(Roder);

            levelSkinConfig.Sort(Roder);
            this.playerSkinConfig.Sort(Roder);

            isInitData = true;
        }
    }

    /// <summary>
    /// Shows one tab. It returns pooled items, hides the skin-only objects that don't belong to
    /// this tab, fills the grid and resets the layout. Values outside the switch leave the grid
    /// empty apart from any skin objects.
    /// </summary>
    public void SwitchTab(Tab tab)
    {
        // Releasing the previous tab's pooled items first keeps them from mixing with the new
        // tab's items.
        Singleton<ObjectPoolManager>.Instance.DormantPool(orginItemPrefab.name);
        if (tab != Tab.PlayerSkin)
        {
            for (int i = 0; i < allPlayerSkinObjs.Count; i++)
            {
                allPlayerSkinObjs[i].SetActive(false);
            }
        }
        if (tab != Tab.LevelSkin)
        {
            skinTypeObjcet.SetActive(false);
        }
        switch (tab)
        {
            case Tab.HotTab:
                ShowTabContent(hotTab);
                toggleHot.value = true;
                break;
            case Tab.CoinTab:
                ShowTabContent(coinTab);
                toggleCoin.value = true;
                break;
            case Tab.ItemTab:
                ShowTabContent(itemTab);
                toggleItem.value = true;
                break;
            case Tab.PlayerSkin:
                ShowPlayerSkin();
                togglePlayerSkin.value = true;
                break;
            case Tab.LevelSkin:
                ShowLevelSkin();
                skinTypeObjcet.SetActive(true);
                toggleLevelSkin.value = true;
                break;
            default:
                break;
        }
        // The grid is laid out and the scroll view reset after content changes, so the new items
        // start at the top.
        ResetGrid();
    }

    /// <summary>
    /// Repositions the grid immediately, then moves the scroll view back to its start.
    /// </summary>
    private void ResetGrid()
    {
        grids.GetComponent<UIGrid>().repositionNow = true;
        grids.GetComponent<UIGrid>().Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Builds a filtered copy of the level skins. SkinType.All keeps every row; any other type
    /// keeps only the rows whose extraValue[0] equals the enum's integer value.
    /// </summary>
    private void ShowLevelSkin()
    {
        List<ShopConfig> datas = new List<ShopConfig>();
        for (int i = 0; i < levelSkinConfig.Count; i++)
        {
            if (levelSkinConfig[i].extraValue[0] == (int)currShowLevelSkinType || currShowLevelSkinType == GlobalConfig.SkinType.All)
            {
                datas.Add(levelSkinConfig[i]);
            }
        }
        ShowTabContent(datas);
        toggleLevelSkin.value = true;
    }

    /// <summary>
    /// On the first call it instantiates one object per player skin config under grids. Later calls
    /// reactivate those objects and run ShowItem again on each one's stored config, which refreshes
    /// ownership and button state.
    /// </summary>
    private void ShowPlayerSkin()
    {
        if (allPlayerSkinObjs.Count > 0)
        {
            for (int i = 0; i < allPlayerSkinObjs.Count; i++)
            {
                allPlayerSkinObjs[i].SetActive(true);
                SimpleShopPlayerItem simpleShopPlayerItem = allPlayerSkinObjs[i].GetComponent<SimpleShopPlayerItem>();
                simpleShopPlayerItem.ShowItem(simpleShopPlayerItem.shopConfig);
            }
            return;
        }

        for (int i = 0; i < playerSkinConfig.Count; i++)
        {
            GameObject playerSkinItemObj = UtilTools.Instantiate(playerSkinObj, grids, true);
            SimpleShopPlayerItem simpleShopPlayerItem = playerSkinItemObj.GetComponent<SimpleShopPlayerItem>();
            simpleShopPlayerItem.ShowItem(playerSkinConfig[i]);
            allPlayerSkinObjs.Add(simpleShopPlayerItem.gameObject);
        }
    }

    /// <summary>
    /// Changes the level skin filter and redraws the grid the same way SwitchTab does for that tab,
    /// but without touching the toggles or the skin-type object.
    /// </summary>
    public void AlterShowLevelSkin(GlobalConfig.SkinType levelSkinType)
    {
        currShowLevelSkinType = levelSkinType;
        Singleton<ObjectPoolManager>.Instance.DormantPool(orginItemPrefab.name);
        ShowLevelSkin();
        ResetGrid();
    }

    /// <summary>
    /// Takes one pooled item per entry under grids; an empty list leaves the grid empty.
    /// </summary>
    private void ShowTabContent(List<ShopConfig> tabList)
    {
        for (int i = 0; i < tabList.Count; i++)
        {
            IPoolObject poolObject = Singleton<ObjectPoolManager>.Instance.Acquire(orginItemPrefab, grids);
            SimpleShopItem tabObject = poolObject.myTran.GetComponent<SimpleShopItem>();
            tabObject.ShowItem(tabList[i]);
        }
    }

    /// <summary>
    /// data[0] must be the purchased ShopConfig. Only the first cart entry with a matching ID is
    /// removed; if none matches, the count stays the same.
    /// </summary>
    private void ShoppingSucceed(params object[] data)
    {
        ShopConfig shopConfig = (ShopConfig)data[0];

        for (int i = 0; i < shoppingCartItems.Count; i++)
        {
            if (shoppingCartItems[i].ID == shopConfig.ID)
            {
                shoppingCartItems.RemoveAt(i);
                break;
            }
        }
        shoppingCountLabel.text = shoppingCartItems.Count.ToString();
    }

    public void ClickCartPanel()
    {
        // This panel is hidden while the cart is open and reactivated when the cart reports back.
        // A purchase sets the label to 0.
        ShoppingCartPanel.OpenShoppingCart(shoppingCartItems, (ShoppingCartPanel panel) => { gameObject.SetActive(false); }, (bool isBuy) =>
         {
             gameObject.SetActive(true); if (isBuy) shoppingCountLabel.text = "0";
         });
    }
}
