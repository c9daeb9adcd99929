/*
 * Pooled view for one shop entry. ShowItem renders the entry by price type: free entries show a
 * cooldown countdown driven by a repeating timer, and coin entries show the configured price. RMB
 * entries show the localized price from the store product. ShowItem also decides whether the entry
 * is already owned, in which case OnClick4BuyItem only shows a hint. Otherwise a successful
 * purchase reruns ShowItem to refresh the view.
 */
using Excel2Json;
using UnityEngine;
using Proto;
using Utility;
using UnityEngine.Purchasing;


public class SimpleShopItem : SimplePoolObj
{
	/// <summary>
	/// 是不是充值的物品
	/// </summary>
	public bool isPayItem = false;

	public UISprite btnBg;
	public UILabel btnText;

	/// <summary>
	/// 价格的图标
	/// </summary>
	public UISprite priceTypeIcon;
	public MyUITexture icon;
	public UISprite tag;
	public UILabel itemName;
	public UILabel itemPrice;

	public GameObject rmbObj;

	/// <summary>
	/// 免费图标的坐标
	/// </summary>
	Vector3 freePricePos = new Vector3(0, -68, 0);
	/// <summary>
	/// 充值图标的坐标
	/// </summary>
	protected Vector3 paidPricePos = new Vector3(14, -68, 0);

	/// <summary>
	/// 对应商城的配置
	/// </summary>
	public ShopConfig shopConfig;
	/// <summary>
	/// 广告冷却计数器
	/// </summary>
	Timer adsTime;
	/// <summary>
	/// Reset on each ShowItem so a pooled view does not keep the previous entry's ownership.
	/// </summary>
	protected bool isOwn = false;

	public virtual void Start()
	{
		EventManager.Instance.AddEventListener(EventID.ShoppingSucceed, this.OnShopSucceed);
	}

	public virtual void OnDestroy()
	{
		EventManager.Instance.RemoveEventListener(EventID.ShoppingSucceed, this.OnShopSucceed);
		TimerManager.Instance.RemoveTimer(adsTime);
	}

	void OnShopSucceed(params object[] obj)
	{
	}

	protected virtual void ShowIcon()
	{
		icon.spriteName = shopConfig.icon;
		icon.MakePixelPerfect();
	}
	/// <summary>
	/// 显示此物品的信息
	/// </summary>
	public virtual void ShowItem(ShopConfig shopConfig)
	{
		this.shopConfig = shopConfig;
		if (shopConfig.statu == 0)//下架的物品，不显示
		{
			gameObject.SetActive(false);
		}
		else
		{
			ShowIcon();
			itemName.text = RTDataManager.Instance.GetLanguageTxtById(shopConfig.text);

			if (shopConfig.pricetype == (int)GlobalConfig.PriceType.Ads)//免费获取
			{
				SetFreeInfo();
			}
			else if (shopConfig.pricetype == (int)GlobalConfig.PriceType.Coin)//金币
			{
				SetPayInfo();
				priceTypeIcon.gameObject.SetActive(true);
				rmbObj.SetActive(false);
			}
			else if (shopConfig.pricetype == (int)GlobalConfig.PriceType.RMB)//充值
			{
				SetPayInfo();
				priceTypeIcon.gameObject.SetActive(false);
				rmbObj.SetActive(true);
                // If no product is found for the store id, the price text stays as SetPayInfo set
                // it and an error is logged.
                Product product = PlayManager.Instance.playBasice.GetProduct(shopConfig.googleItemId);
				if (product != null)
				{
					itemPrice.text = product.metadata.localizedPrice.ToString();
					UnityEngine.Debug.Log($"Product==========={product.metadata.localizedDescription}|{product.metadata.localizedPrice}|{product.metadata.localizedPriceString}|{product.metadata.localizedTitle}|{product.metadata.isoCurrencyCode}");
				}
				else
				{
					UnityEngine.Debug.LogError($"没有找到商品？ 商品ID={shopConfig.googleItemId}");
				}
			}

			if (shopConfig.tagIcon != "-1")
			{
				tag.spriteName = shopConfig.tagIcon;
				tag.enabled = true;
			}
			else
			{
				tag.enabled = false;
			}
			isOwn = false;
			// Type 6 entries count as owned when the skin id in extraValue[1] is owned. Type 4
			// entries count as owned when the saved noAD flag is set.
			if (shopConfig.type == 6)
			{
				int id = shopConfig.extraValue[1];
				if (PlayerMgr.Instance.playerItemMar.IsOwnSkin(id))
				{
					isOwn = true;
				}
			}

			if (shopConfig.type == 4 && GameSaveManager.Instance.gameData.noAD == true)
			{
				isOwn = true;
			}

			if (isOwn)
			{
				btnText.text = RTDataManager.Instance.GetLanguageTxtById(1005097);
			}
		}
	}

	void SetPayInfo()
	{
		itemPrice.transform.localPosition = paidPricePos;
		itemPrice.text = shopConfig.price.ToString();
		btnText.text = RTDataManager.Instance.GetLanguageTxtById(1005046);
		btnBg.spriteName = "Btn_Shop_Yellow";
		priceTypeIcon.enabled = true;
		isPayItem = true;
	}

	void SetFreeInfo()
	{
		itemPrice.transform.localPosition = freePricePos;
		itemPrice.text = RTDataManager.Instance.GetLanguageTxtById(1007161);//免费
		btnBg.spriteName = "Btn_Shop_Blue";
		ShopCoolingTime shopCoolingTime = PlayerMgr.Instance.GetShopCollingTime(shopConfig.ID);
		// A missing cooldown record, or a finish time already reached, counts as ready.
		if (shopCoolingTime == null || shopCoolingTime.finishTiem <= SystemTime.Instance.GetCurrMilliseconds())
		{
			btnText.text = RTDataManager.Instance.GetLanguageTxtById(1007100);
		}
		else
		{
			// Remaining milliseconds become whole seconds by truncation: 5,500 ms gives 5.
			int time = (int)((shopCoolingTime.finishTiem - SystemTime.Instance.GetCurrMilliseconds()) * 0.001f);
			btnText.text = UtilTools.TimeLabel(time);
			TimerManager.Instance.RemoveTimer(adsTime);
			// The timer repeats every second (uint.MaxValue repeats) and removes itself once time
			// reaches zero. The old timer is removed first so this item keeps at most one
			// countdown.
			adsTime = TimerManager.Instance.AddTimer(1f, delegate()
			{
				time--;
				if (time <= 0)
				{
					btnText.text = RTDataManager.Instance.GetLanguageTxtById(1005041);
					TimerManager.Instance.RemoveTimer(adsTime);
				}
				else
				{
					btnText.text = UtilTools.TimeLabel(time);
				}
			}, Timer.TimerType.Suspendable, uint.MaxValue);
		}
		priceTypeIcon.gameObject.SetActive(false);
		rmbObj.SetActive(false);
		isPayItem = false;
	}

	public override void DormancyObj()
	{
		// A pooled item put to sleep stops its countdown so it no longer writes to the label.
		TimerManager.Instance.RemoveTimer(adsTime);
	}

	public virtual void OnClick4BuyItem()
	{
		if (isOwn)
		{
			BubblingHintPanel.ShowBubbilingHint(RTDataManager.Instance.GetLanguageTxtById(1007149));
			return;
		}

		PlayerMgr.Instance.playerItemMar.BuyItem(shopConfig, (bool isBuy) =>
		{
			if (isBuy)
			{
				// A successful purchase re-renders the item, which rechecks ownership and updates
				// the button.
				this.ShowItem(shopConfig);
			}
		});
	}
}
