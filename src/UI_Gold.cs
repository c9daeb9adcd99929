/*
 * Shows the player's gold count on this object's UILabel and refreshes it on start, on re-enable
 * and on each SomethingChanged event. Its button opens the shop on the coin tab.
 */
using UnityEngine;
using Utility;

public class UI_Gold : MonoBehaviour
{
    private UILabel lblGold;

    void Start()
    {
        Singleton<EventManager>.Instance.AddEventListener(EventID.SomethingChanged, UpdateGoldLbl);
        this.lblGold = GetComponent<UILabel>();
        // The label is fetched first because UpdateGoldLbl writes to it.
        UpdateGoldLbl(null);
    }

    void OnEnable()
    {
        // On the first enable, OnEnable runs before Start, while lblGold is still null; the check
        // skips the update until Start has run.
        if(this.lblGold != null)
        {
            UpdateGoldLbl(null);
        }
    }

    void UpdateGoldLbl(object[] obj)
    {
        this.lblGold.fontSize = 24;
   
        this.lblGold.text = Singleton<PlayerMgr>.Instance.GoldMgr.GetGoldCount().ToString();
    }
    /// <summary>
    /// 打开商店
    /// </summary>
    public void GoldBtnClick()
    {
        SimpleShopPanel.OpenSimpleShop(SimpleShopPanel.Tab.CoinTab);
    }

    void OnDestroy()
    {
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.SomethingChanged, UpdateGoldLbl);
    }
}
