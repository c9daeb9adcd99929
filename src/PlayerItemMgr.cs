/*
 * Runs shop purchases and keeps the list of owned level skins. BuyItem picks a path by price type.
 * Ad items check a saved cooldown, then show a video ad or skip it when ads are off. Coin items
 * check the gold balance, and money items go straight on. RequestBuy hands money items to
 * PlayManager and sends the rest to the server. The server's reply reaches BuyResponse, which
 * stores the ad cooldown, runs BuyLogic for spending and analytics, calls the caller back and
 * saves the game.
 */
using UnityEngine;
using System.Collections.Generic;
using Proto;
using Utility;
using TD;
using Facebook.Unity;
using Excel2Json;

public class PlayerItemMgr
{
    /// <summary>
    /// The backing field is public too, so writing it directly skips the save-data update that the
    /// playerSkin setter does.
    /// </summary>
    public LevelSkinConfig m_playerSkin;

    public List<LevelSkinConfig> ownSkinId = new List<LevelSkinConfig>();

    public LevelSkinConfig playerSkin
    {
        get
        {
            return m_playerSkin;
        }
        set
        {
            m_playerSkin = value;
            // Only the ID goes into the save data, and value must not be null, since its ID is
            // read here.
            GameSaveManager.Instance.gameData.playerSkinID = value.ID;
        }
    }

    public void AddSkin(int id)
    {
        // The config is looked up by id and appended as is. Calling twice with one id stores two
        // entries, and IsOwnSkin still answers true once any entry matches.
        LevelSkinConfig skin = ConfigDataManager.Instance.GetConfigData<LevelSkinConfig>(id);
        ownSkinId.Add(skin);
    }

    public bool IsOwnSkin(int id)
    {
        for (int i = 0; i < ownSkinId.Count;i++ )
        {
            if (ownSkinId[i].ID == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The purchase in progress and its callback are kept in fields because RequestBuy and
    /// BuyResponse read them later. A new BuyItem before the server replies replaces what that
    /// reply is applied to.
    /// </summary>
    ShopConfig shopConfig;
    System.Action<bool> buyCallBack;

    public void BuyItem(ShopConfig shopConfig,System.Action<bool> buyCallBack)
    {
        this.buyCallBack = buyCallBack;
        this.shopConfig = shopConfig;
        switch ((GlobalConfig.PriceType)shopConfig.pricetype)
        {
            case GlobalConfig.PriceType.Ads:
                ShopCoolingTime coolTime = PlayerMgr.Instance.GetShopCollingTime(shopConfig.ID);
                // finishTiem is compared with the current time in milliseconds, so an ad item
                // stays blocked until the cooldown that BuyResponse stored has passed.
                if (coolTime != null && coolTime.finishTiem > SystemTime.Instance.GetCurrMilliseconds())
                {
                    BubblingHintPanel.ShowBubbilingHint(RTDataManager.Instance.GetLanguageTxtById(3002005));
                }
                else if (GameSaveManager.Instance.gameData.noAD)
                {
                    // With ads turned off in the save data, the purchase goes ahead without
                    // showing a video.
                    RequestBuy();
                }
                else if (!ADSManager.Instance.AdReady(ADSType.vit))
                {
                    //广告暂无
                    BubblingHintPanel.ShowBubbilingHint(1005071);
                }
                else
                {
                    TalkingDtatTools.Instance.WatchAds(TalkingDtatTools.CustomeEvent.WatchAds4BuyVit.ToString());
                    ADSManager.Instance.ShowVideoAD(ADSType.vit, delegate(bool isSc)
                    {
                        RequestBuy();
                    });
                }
                break;
            case GlobalConfig.PriceType.Coin:
                // The balance is only checked here; the gold is taken in BuyLogic after the server
                // confirms. With 80 gold and a price of 100, the hint shows and the caller gets
                // false.
                if (PlayerMgr.Instance.GoldMgr.GetGoldCount() < shopConfig.price)
                {
                    BubblingHintPanel.ShowBubbilingHint(1005055);
                    buyCallBack(false);
                    return;
                }
                else
                {
                    RequestBuy();
                }
                break;
            case GlobalConfig.PriceType.RMB:
                RequestBuy();
                break;
        }
    }

    void RequestBuy()
    {
        // Money purchases go through PlayManager, whose result is passed straight to the caller.
        // Every other price type becomes a one-item shop-buy request, answered in BuyResponse.
        if (shopConfig.pricetype == (int)GlobalConfig.PriceType.RMB)
        {
            PlayManager.Instance.BuyItem(shopConfig, (bool isBuy) => 
            {
                if (buyCallBack !=null)
                {
                    buyCallBack(isBuy);
                }
            });
        }
        else
        {
            List<int> shopIdList = new List<int>();
            shopIdList.Add(shopConfig.ID);
            NetworkSendManager.Instance.SendShopBuy(shopIdList, BuyResponse);
        }
    }

    /// <summary>
    /// Applies a confirmed purchase of the config passed in, not the stored one. Coin items have
    /// their price spent and logged. Money items are reported to Facebook and as a charge. Then
    /// every type is recorded as bought, plays the buy sound and raises ShoppingSucceed with the
    /// config.
    /// </summary>
    public void BuyLogic(ShopConfig shopConfig)
    {
        if (shopConfig.pricetype == (int)GlobalConfig.PriceType.Coin)
        {
            PlayerMgr.Instance.GoldMgr.ExpendGold(shopConfig.price);
            TDGAItem.OnPurchase("【ID:" + shopConfig.ID + "|" + RTDataManager.Instance.GetLanguageTxtById(shopConfig.text) + "】", 1, shopConfig.price);//金币购买
        }

        //购买钻石
        if (shopConfig.pricetype == (int)GlobalConfig.PriceType.RMB)
        {
            Debug.Log("用钱购买成功.");
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();

                dict["PlayerID"] = PlayerMgr.Instance.playerGUID;
                dict["fb_content_id"] = shopConfig.ID;
                dict["fb_description"] = RTDataManager.Instance.GetLanguageTxtById(shopConfig.text);
                dict["fb_num_items"] = shopConfig.num;

                FB.LogPurchase((float)shopConfig.price, null, dict);

            }

            // One fresh GUID ties the charge request and charge success events together, and both
            // are sent at once with that id.
            string missionID = System.Guid.NewGuid().ToString();
            TDGAVirtualCurrency.OnChargeRequest(missionID, shopConfig.ID.ToString(), shopConfig.price, "USD", shopConfig.num, "内购" + RTDataManager.Instance.GetLanguageTxtById(shopConfig.text));//钻石请求
            TDGAVirtualCurrency.OnChargeSuccess(missionID);//钻石接收

        }
        RTDataManager.Instance.StoreBuySomething(shopConfig.ID);
        AudioManager.Instance.PlayAudion(AudionClipName.Buy.ToString(), true);
        EventManager.Instance.DispatchEvent(EventID.ShoppingSucceed, new object[] { shopConfig });
    }

    public void BuyResponse(ProtoResponseBasic bs)
    {
        // Code 1 is success and code 2 a rejection with a hint; the two ifs are separate checks on
        // the same code.
        if (bs.resultCode == 1)
        {
            if (shopConfig.pricetype == (int)GlobalConfig.PriceType.Ads)
            {
                ShopBuyResponse item = bs as ShopBuyResponse;
                if (item != null)
                {
                    // Reuses the saved cooldown entry for this shop ID, or adds a new one to the
                    // save list, then sets its end time from the server's adsCDTime.
                    ShopCoolingTime coolTime = PlayerMgr.Instance.GetShopCollingTime(shopConfig.ID);
                    if (coolTime == null)
                    {
                        coolTime = new ShopCoolingTime();
                        GameSaveManager.Instance.gameData.ShopCoolingTimeList.Add(coolTime);
                    }
                    coolTime.shopId = shopConfig.ID;
                    coolTime.finishTiem = item.adsCDTime;
                }
            }
            // BuyLogic runs before the save, so the cooldown and the purchase effects are in place
            // when SaveGameData writes the game data.
            BuyLogic(shopConfig);
            if (buyCallBack != null)
            {
                buyCallBack(true);
            }

            GameSaveManager.Instance.SaveGameData();
        }
        if (bs.resultCode == 2)
        {
            BubblingHintPanel.ShowBubbilingHint(1005058);
            if (buyCallBack != null)
            {
                buyCallBack(false);
            }
        }
    }
}
