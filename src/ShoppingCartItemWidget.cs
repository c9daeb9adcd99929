/*
 * Shows one shop entry in a shopping cart list and reports selection changes to the owning
 * ShoppingCartPanel. The pool interface methods are empty, so pooling does not reset the
 * selection. ShowWidget must run before either click method, since both pass the stored config to
 * the panel.
 */
using UnityEngine;
using Utility;
using Excel2Json;
//购物车里的购物Widget;
public class ShoppingCartItemWidget : MonoBehaviour,IPoolObject {

	public ShoppingCartPanel shoppingCartPanel;

	public MyUITexture icon;
	public UILabel itemNameLabel;
	public UILabel coinLabel;

	public GameObject selectObj;
    public bool isSelect;
    private ShopConfig m_shopConfig;

    public string poolObjName
    {
        get;set;
    }

    bool IPoolObject.isUse
    {
        get;set;
    }

    public int PrefabHash
    {
        get;set;
    }

    public Transform myTran
    {
        get
        {
            return this.transform;
        }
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
    }

    public void DestroyObj()
    {
    }

    /// <summary>
    /// Toggles and reports the new state, so repeated clicks alternate between reporting true and
    /// false.
    /// </summary>
    public void ClickSelectItem()
    {
        isSelect = !isSelect;
        selectObj.SetActive(isSelect);
        shoppingCartPanel.ClickItemSelect(m_shopConfig,isSelect);
    }

    public void SelectItem()
    {
        // An already selected item returns without notifying the panel, so it never reports true
        // twice in a row.
        if (isSelect)
        {
            return;
        }
        isSelect = true;
        selectObj.SetActive(isSelect);
        shoppingCartPanel.ClickItemSelect(m_shopConfig, true);
    }

    public void ShowWidget(ShopConfig shopConfig)
	{
        // Every shown item starts selected, but the panel is not told here; only later clicks
        // report.
        isSelect = true;
        selectObj.SetActive(isSelect);
        m_shopConfig = shopConfig;
		icon.spriteName = shopConfig.icon;
		itemNameLabel.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(shopConfig.text);
		coinLabel.text = shopConfig.price.ToString ();
	}
}
