/*
 * Lists the wall skins the player can pick for the current brush and level type, and applies the
 * chosen one to the level being edited. ShowSkinPanel returns the pooled LevelSkinWidget cards to
 * the pool. It then builds one card per matching ShopConfig entry, plus a generated entry for the
 * level's default skin, and selects the card whose skin matches the passed default. A card's
 * ClickUse calls back into UseWidgetUse, which keeps currUseWidget as the single selection. That
 * method moves unowned skins into the brush panel's shopping list and asks the level's part
 * controller to swap the cube skin.
 */
using System.Collections.Generic;
using Excel2Json;
using Utility;
using UnityEngine;

public class LevelSkinPanel : UIPanelDecorator
{  
    public BrushPanel brushPanel;

    public GameObject skinWidget;

    public UIGrid skinGrid;

    public UIScrollView uiscroll;

    public GameObject buyMoreObj;

    public GameObject skinCloasBack;

    public UILabel skinTag;

    private EditorLevelConfig levelConfig;
    /// <summary>
    /// The only card shown as selected; ShowSkinPanel and UseWidgetUse deselect it before replacing
    /// it.
    /// </summary>
    private LevelSkinWidget currUseWidget;

    private List<LevelSkinConfig> currAllSkin = new List<LevelSkinConfig>();

    public void OnDestroy()
    {
        // Pool entries are keyed by the prefab's name, the same key used by DormantPool and
        // Acquire below.
        ObjectPoolManager.Instance.ClosePool(skinWidget.name);
    }

    /// <summary>
    /// 显示皮肤级别
    /// </summary>
    public void ShowSkinPanel(EditorLevelConfig levelConfig, LevelSkinConfig defConfig, GlobalConfig.LevelType levelType)
    {
        SetSkinTag(levelConfig);
        skinCloasBack.SetActive(true);
        this.gameObject.SetActive(true);

        // Returns every card from the last opening to the pool, so the grid is rebuilt from the
        // entries found below.
        ObjectPoolManager.Instance.DormantPool(skinWidget.name);

        this.levelConfig = levelConfig;
        if (levelConfig.brushType == 5)
        {
            buyMoreObj.SetActive(true);
        }
        else
        {
            buyMoreObj.SetActive(false);
        }

        LevelSkinConfig defSkinConfig = ConfigDataManager.Instance.GetConfigData<LevelSkinConfig>(levelConfig.skinID);//默认的皮肤数据

        List<ShopConfig> shopConfigs = ConfigDataManager.Instance.GetConfigDataDictionary<ShopConfig>();

        // A shop entry built for the default skin so it appears in the list even without a shop
        // row. extraValue holds brush type then skin ID, the layout the filter below reads, and
        // statu 1 keeps it visible.
        ShopConfig defShopCoinfig;
        defShopCoinfig = new ShopConfig();
        defShopCoinfig.type = 6;
        defShopCoinfig.icon = defSkinConfig.icon;
        defShopCoinfig.statu = 1;
        defShopCoinfig.extraValue = new int[2] { levelConfig.brushType, defSkinConfig.ID };
        defShopCoinfig.levelType = new int[1] { (int)levelType };

        // Granting the default skin here makes its card show as owned, so UseWidgetUse never puts
        // it in the shopping list.
        if (!PlayerMgr.Instance.playerItemMar.IsOwnSkin(defSkinConfig.ID))
            PlayerMgr.Instance.playerItemMar.AddSkin(defSkinConfig.ID);

        shopConfigs.Add(defShopCoinfig);

        if (currUseWidget != null)
        {
            currUseWidget.CloseWidget();
            currUseWidget = null;
        }

        // Example: with brushType 3 and levelType Normal, an entry gets a card only if statu is
        // not 0, type is 6, extraValue[0] is 3 and its levelType array contains Normal. With
        // brushType 5 the skin in extraValue[1] must also be owned.
        for (int i = 0; i < shopConfigs.Count; i++)
        {
            ShopConfig sc = shopConfigs[i];
            if (sc.statu == 0) continue; //不显示
            if (sc.type != 6) continue;//墙体皮肤
            if (sc.extraValue[0] != levelConfig.brushType) continue;//只加载对应的皮肤
            if (levelConfig.brushType == 5 && !PlayerMgr.Instance.playerItemMar.IsOwnSkin(sc.extraValue[1]))
                continue;  //复制皮肤为擦除，且未拥有，则不显示

            bool matchesLevelType = false;
            for (int m = 0; m < sc.levelType.Length; m++)
            {
                if (sc.levelType[m] == (int)levelType)
                {
                    matchesLevelType = true;
                    break;
                }
            }

            if (!matchesLevelType)
                continue;

            //当前关卡类型关联的商品

            sc.icon = ConfigDataManager.Instance.GetConfigData<LevelSkinConfig>(sc.extraValue[1]).icon;//设置皮肤

            LevelSkinWidget widget = ObjectPoolManager.Instance.Acquire(skinWidget, skinGrid.transform) as LevelSkinWidget;
            widget.ShowSkinWidget(sc);
            // Selection follows defConfig, which can differ from the level's own skinID.
            if (sc.extraValue[1] == defConfig.ID)
            {
                currUseWidget = widget;
                currUseWidget.SelectObj();
            }
        }
        // Reposition lays out the new cards at once and ResetPosition scrolls the list back to its
        // start.
        skinGrid.repositionNow = true;
        skinGrid.Reposition();
        uiscroll.ResetPosition();
    }

    private void SetSkinTag(EditorLevelConfig config)
    {
        switch (config.brushType)
        {
            case 6: skinTag.text = RTDataManager.Instance.GetLanguageTxtById(1005094); break;
            case 3: skinTag.text = RTDataManager.Instance.GetLanguageTxtById(1005090); break;
            case 1: skinTag.text = RTDataManager.Instance.GetLanguageTxtById(1005089); break;
            case 2: skinTag.text = RTDataManager.Instance.GetLanguageTxtById(1005091); break;
            case 4: skinTag.text = RTDataManager.Instance.GetLanguageTxtById(1005092); break;
            default: skinTag.text = RTDataManager.Instance.GetLanguageTxtById(1007106); break;
        }
    }

    /// <summary>
    /// 关闭皮肤界面
    /// </summary>
    public void CloseSkinPanel()
    {
        this.gameObject.SetActive(false);
        skinCloasBack.SetActive(false);
    }

    /// <summary>
    /// 使用
    /// </summary>
    /// <param name="widget"></param>
    public void UseWidgetUse(LevelSkinWidget widget)
    {
        // Clicking the skin that is already selected does nothing, so it is neither removed from
        // nor re-added to the shopping list.
        if (currUseWidget == widget)
            return;
        if (currUseWidget != null)
        {
            currUseWidget.CloseWidget();
            brushPanel.DeleteShopping(currUseWidget.m_levelSkinConfig); //先移除之前的，再添加新的
        }

        currUseWidget = widget;

        int skinID = widget.m_levelSkinConfig.extraValue[1];

        LevelSkinConfig skinConfig = ConfigDataManager.Instance.GetConfigData<LevelSkinConfig>(skinID);

        if (!PlayerMgr.Instance.playerItemMar.IsOwnSkin(skinID))
        {
            BubblingHintPanel.ShowBubbilingHint(1007084);
            brushPanel.AddShopping(widget.m_levelSkinConfig); //只有没购买的情况下才会添加
            TalkingDtatTools.Instance.ETrySkins();
        }
        // LevelSkinAlater is sent only after the part controller has finished swapping the cubes,
        // and it carries the skin's LevelSkinConfig.
        CustomEditorLevelManager.instance.partCtl.AlaterCubeObjcet(skinID, () =>
        {
            EventManager.Instance.DispatchEvent(EventID.LevelSkinAlater, skinConfig);
        });
        // Any skin change marks the level as unsaved, whether the skin is owned or only being
        // tried.
        CustomEditorLevelManager.instance.cusLevelInfo.isSave = false;

    }

    public void BuyMore()
    {

    }
}
