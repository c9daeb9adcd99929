/*
 * One selectable skin card in the skin panel list: it shows the skin icon and either an owned
 * label or its price. It marks itself selected by swapping the selection sprite. Clicks go to
 * LevelSkinPanel.UseWidgetUse, and the pool interface lets the panel reuse cards, with lifecycle
 * hooks that do no work here.
 */
using Excel2Json;
using Utility;
using UnityEngine;

public class LevelSkinWidget : MonoBehaviour, IPoolObject {

	public LevelSkinPanel skinPanel;

	public UISprite selectIcon;

	public MyUITexture icon;

	public GameObject coinObj;

	public UILabel coinLabel;

    public UILabel ownLabel;

    /// <summary>
    /// The shop entry being shown; extraValue[1] is the skin ID used for the ownership check here
    /// and by the panel.
    /// </summary>
    public ShopConfig m_levelSkinConfig;

    public GameObject bgMsObj;
    public GameObject iconObj;
    public UISprite bgmsSprit;

    /// <summary>
    /// 显示皮肤信息
    /// </summary>
    /// <param name="levelSkinConfig"></param>
    public void ShowSkinWidget(ShopConfig levelSkinConfig)
    {
        m_levelSkinConfig = levelSkinConfig;
        // Ownership is read when the card is shown, so the card does not change by itself if the
        // skin is bought later.
        if (PlayerMgr.Instance.playerItemMar.IsOwnSkin(levelSkinConfig.extraValue[1]))
        {
            coinObj.SetActive(false);
            ownLabel.gameObject.SetActive(true);
        }
        else {
            ownLabel.gameObject.SetActive(false);
            coinObj.SetActive(true);
            coinLabel.text = levelSkinConfig.price.ToString();
        }
        icon.spriteName = levelSkinConfig.icon;
    }

	/// <summary>
	/// 选中
	/// </summary>
	public void SelectObj()
	{
		selectIcon.spriteName = "Btn_Edit_Ground_01";
    }

	/// <summary>
	/// 点击应用
	/// </summary>
	public void ClickUse()
	{
		// The card selects itself before the panel runs, so it stays selected even when the panel
		// returns early because it is already the current choice.
		SelectObj();
		skinPanel.UseWidgetUse(this);
	}

	/// <summary>
	/// 取消选中
	/// </summary>
    public void CloseWidget()
	{
		selectIcon.spriteName = "Btn_Edit_Ground_02";
	}

    #region  内存池接口
    /// <summary>
    /// 对象名
    /// </summary>
    public string poolObjName { get; set; }

    /// <summary>
    /// 是否在使用
    /// </summary>
    public bool isUse { get; set; }

    /// <summary>
    /// 预制体HashID
    /// </summary>
    public int PrefabHash { get; set; }

    /// <summary>
    /// 对象transform
    /// </summary>
    public Transform myTran
    {
        get { return this.transform; }
        // The setter ignores its value; the card's own transform is always returned.
        set { }
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void ResetData()
    {
    }

    /// <summary>
    /// 从池中获取
    /// </summary>
    public void ActiveObj()
    {
    }

    /// <summary>
    /// 休眠到池中
    /// </summary>
    public void DormancyObj()
    {
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void DestroyObj()
    {
    }
    #endregion
}
