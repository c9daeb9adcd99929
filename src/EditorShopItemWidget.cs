/*
 * Displays one shop entry as a pooled row. ShowItem fills in the name, price, icon, tag and button
 * from a ShopConfig and picks the currency icon from the price type. For ad-priced entries it
 * starts a one-second countdown timer that runs until the cooldown ends. It also records whether
 * the player already owns the entry; ClickItem checks that before asking the player item manager
 * to buy, and a successful purchase redraws the row. The countdown timer is removed when the pool
 * puts the widget to sleep or when it is destroyed.
 */
using UnityEngine;
using Utility;
using ShopConfig = Excel2Json.ShopConfig;
using ShopCoolingTime = Proto.ShopCoolingTime;
using SkinConfig = Excel2Json.SkinConfig;

/// <summary>
/// 商店界面中的物体，自己会在它自己的对象池里
/// </summary>
public class EditorShopItemWidget : MonoBehaviour, IPoolObject
{
    public MyUITexture itemIcon;
    public UILabel itemNameLabel;
    public UILabel coinLabel;
    public UISprite tagObj;
    public UILabel buttonLabel;
    public UISprite buttonIcon;
    public ShopConfig shopConfig;
    public GameObject adsObj;
    public GameObject currencyObj;
    public GameObject rmbIcon;
    public GameObject coinIcon;
    /// <summary>
    /// ShowItem sets this back to false before each ownership check, because a pooled widget is
    /// reused for different entries; ClickItem reads it to block a purchase.
    /// </summary>
    bool isOwn = false;
    /// <summary>
    /// Created by AdsItem; DormancyObj and OnDestroy remove it.
    /// </summary>
    Timer adsTime = null;

    /// <summary>
    /// 显示商店中的物体的名字，相关信息等
    /// </summary>
    /// <param name="shopConfig"></param>
    public void ShowItem(ShopConfig shopConfig)
    {

        this.shopConfig = shopConfig;
        itemNameLabel.text = RTDataManager.Instance.GetLanguageTxtById(shopConfig.text);
        coinLabel.text = shopConfig.price.ToString();

        itemIcon.spriteName = shopConfig.icon;
        // A null or empty tag name hides the tag sprite; any other value becomes its sprite name.
        if (shopConfig.tagIcon != null && shopConfig.tagIcon != string.Empty)
        {
            tagObj.gameObject.SetActive(true);
            tagObj.spriteName = shopConfig.tagIcon;
        }
        else
        {
            tagObj.gameObject.SetActive(false);
        }

        //广告
        if (shopConfig.pricetype == (int)GlobalConfig.PriceType.Ads)
        {
            shopConfig = AdsItem(shopConfig);
        }
        else
        {
            buttonLabel.text = RTDataManager.Instance.GetLanguageTxtById(1005046);
            buttonIcon.spriteName = "Btn_Shop_Yellow";
        }
        // The currency area is shown by default; only price types other than Coin and RMB, the ads
        // case included, swap it for the ads object below.
        adsObj.SetActive(false);
        currencyObj.SetActive(true);

        if (shopConfig.pricetype == (int)GlobalConfig.PriceType.Coin)
        {
            rmbIcon.SetActive(false);
            coinIcon.SetActive(true);
        }
        else if (shopConfig.pricetype == (int)GlobalConfig.PriceType.RMB)
        {
            rmbIcon.SetActive(true);
            coinIcon.SetActive(false);
        }
        else
        {
            adsObj.SetActive(true);
            currencyObj.SetActive(false);
        }

        isOwn = false;
        // For skin entries, extraValue[1] holds the skin config id checked for ownership, so the
        // array needs at least two elements; an owned skin replaces the button text set above.
        if (shopConfig.type == 6)
        {//道具皮肤
            int skinCfgId = shopConfig.extraValue[1];
            if (PlayerMgr.Instance.playerItemMar.IsOwnSkin(skinCfgId))
            {
                isOwn = true;
                buttonLabel.text = RTDataManager.Instance.GetLanguageTxtById(1005097);
            }
        }

        // The ad-removal entry counts as owned once the save data has noAD set, but its button
        // text is left as it was.
        if (shopConfig.type == 4 && GameSaveManager.Instance.gameData.noAD)
        {//破除广告
            isOwn = true;
        }
    }

    /// <summary>
    /// 显示广告的倒计时
    /// </summary>
    /// <param name="shopConfig"></param>
    /// <returns></returns>
    ShopConfig AdsItem(ShopConfig shopConfig)
    {
        // With no cooldown record, or one whose finish time has passed, the blue button shows the
        // ready text instead of a countdown.
        ShopCoolingTime shopCooling = PlayerMgr.Instance.GetShopCollingTime(shopConfig.ID);
        buttonIcon.spriteName = "Btn_Shop_Blue";
        if (shopCooling == null || shopCooling.finishTiem <= SystemTime.Instance.GetCurrMilliseconds())
        {
            buttonLabel.text = RTDataManager.Instance.GetLanguageTxtById(1005041);
        }
        else
        {
            // Remaining milliseconds become whole seconds: 65,400 ms times 0.001 is 65.4, cast to
            // 65; each one-second tick then decrements and relabels, and at 0 the ready text
            // returns and the timer removes itself.
            int time = (int)((shopCooling.finishTiem - SystemTime.Instance.GetCurrMilliseconds()) * .001f);
            buttonLabel.text = UtilTools.TimeLabel(time);
            adsTime = TimerManager.Instance.AddTimer(1f, () =>
            {
                time--;
                if (time <= 0)
                {
                    buttonLabel.text = RTDataManager.Instance.GetLanguageTxtById(1005041);
                    TimerManager.Instance.RemoveTimer(adsTime);
                    return;
                }
                buttonLabel.text = UtilTools.TimeLabel(time);

            }, Timer.TimerType.Suspendable, uint.MaxValue);
        }
        return shopConfig;
    }

    /// <summary>
    /// 点击物品
    /// </summary>
    public void ClickItem()
    {
        if (isOwn)
        {
            BubblingHintPanel.ShowBubbilingHint(RTDataManager.Instance.GetLanguageTxtById(1007149));
            return;
        }
        PlayerMgr.Instance.playerItemMar.BuyItem(shopConfig, (isOk) =>
        {
            if (isOk)
            {
                // A successful purchase redraws the row so ownership and cooldown show the new
                // state.
                ShowItem(shopConfig);
            }
        });
    }

    #region IPoolObject
    public string poolObjName
    {
        get;
        set;
    }
    bool IPoolObject.isUse
    {
        get;
        set;
    }
    public int PrefabHash
    {
        get;
        set;
    }
    public Transform myTran
    {
        get
        {
            return transform;
        }
        // The setter ignores its value; the getter returns this component's transform.
        set
        {

        }
    }

    public void ResetData()
    {

    }

    public void ActiveObj()
    {

    }

    public void DormancyObj()
    {
        TimerManager.Instance.RemoveTimer(adsTime);
    }

    public void DestroyObj()
    {

    }

    public void OnDestroy()
    {
        TimerManager.Instance.RemoveTimer(adsTime);
    }
    #endregion
}
