/*
 * Store row view. SetItemInfo fills the icon, amount, type and price labels, stores the purchase
 * data on the linked StoreBtnClick and sets the button for ad, coin or RMB payment. Item ID 1 also
 * checks a saved cooldown. If that cooldown has not finished, the button collider is disabled and
 * a ReplyTime component and a timer count it down. When the timer fires, RefreshText restores the
 * ad button and deletes the saved cooldown entry.
 */
using UnityEngine;
using Utility;
using Proto;

/// <summary>
/// 商品信息
/// </summary>
public class StoreItem : MonoBehaviour
{
    //图标
    public UISprite icon;
    //道具数量
    public UILabel num;
    //道具类型
    public UILabel type;
    //道具状态
    public UISprite statu;
    //货币类型
    public UISprite payIcon;
    //货币数量
    public UILabel payTxt;
    //按钮信息
    public StoreBtnClick btn;
    //按钮文本
    public UILabel btntxt;
    //人民币文本
    public GameObject lblMoney;
    //分割线

    public UISprite line;
    public GameObject targetBtn;

    ReplyTime replyTime;


    //初始化信息
    public void SetItemInfo(int _id, string _icon = "icon_language", int _num = 0, int _type = 0, string _statu = "", float _price = 1, string _btnIcon = "icon_language", int payType = 1, bool end = false)
    {
        //角色价格换算
        _price = _price / 100;
        //商店物品Id
        btn.storeItemID = _id;
        //物品类型
        btn.payType = payType;
        //道具图片
        icon.spriteName = _icon;
        btn.item = this;
        icon.MakePixelPerfect();
        //物品价格
        btn.price = _price;
        //显示道具数量
        if (_num < 0)
        {
            num.GetComponent<UILanguageTxt>().LanguageID = (1005047);
        }
        else
        {
            num.text = _num.ToString();
        }
        //道具类别名称
        type.GetComponent<UILanguageTxt>().LanguageID = _type;
        //道具状态
        statu.spriteName = _statu;

        //显示价格，可以直接显示为参数
        payTxt.text = _price.ToString();
        // A payType other than these three leaves the button text and icons as they were.
        switch (payType)
        {
            //ADS
            case (int)GlobalConfig.PriceType.Ads:
                SetReplayBtn();
                break;
            //金币
            case (int)GlobalConfig.PriceType.Coin:
                //隐藏money标志
                btntxt.GetComponent<UILanguageTxt>().LanguageID = (1005046);
                payIcon.enabled = true;
                lblMoney.SetActive(false);
                payIcon.spriteName = "title_coin";
                break;
            //人民币
            case (int)GlobalConfig.PriceType.RMB:
                btntxt.GetComponent<UILanguageTxt>().LanguageID = (1005046);
                payIcon.enabled = false;
                lblMoney.SetActive(true);
                break;
        }
        if (_id == 1)
        {
            CheckReply(_id);
        }

        // Item 10 is disabled with text 1005065 once the saved noAD flag is set.
        if (btn.storeItemID == 10 && GameSaveManager.Instance.gameData.noAD)
        {
            btntxt.GetComponent<UILanguageTxt>().LanguageID = (1005065);
            btn.GetComponent<BoxCollider>().enabled = false;
        }

        if(end){
            line.enabled = false;
        }
    }

    void SetReplayBtn()
    {
        payIcon.enabled = false;
        btntxt.GetComponent<UILanguageTxt>().LanguageID = (1005041);

        lblMoney.SetActive(false);
        payTxt.enabled = false;

        targetBtn.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Returns the first saved cooldown with this shop ID, or null if there is none.
    /// </summary>
    private ShopCoolingTime GetData(int StoreItemId)
    {
        ShopCoolingTime data = null;
        foreach (ShopCoolingTime a in GameSaveManager.Instance.gameData.ShopCoolingTimeList)
        {
            if (a.shopId == StoreItemId)
            {
                data = a;
                break;
            }
        }
        return data;
    }


    Timer _replyTimer;
    int maxHit = 0;
    /// <summary>
    /// Returns false and leaves the button alone when there is no entry or its finish time is
    /// already past. The remaining difference is divided by 1000 and rounded; for example, 90400
    /// gives 90.
    /// </summary>
    public bool CheckReply(int StoreItemId)
    {
        ShopCoolingTime data = GetData(StoreItemId);
        if (data == null || data.finishTiem < Singleton<SystemTime>.Instance.GetTimeStamp())
        {
            return false;
        }
        targetBtn.GetComponent<BoxCollider>().enabled = false;
        float time = Mathf.Round((data.finishTiem - Singleton<SystemTime>.Instance.GetTimeStamp()) / 1000f);
        _replyTimer = new Timer(time, RefreshText, Timer.TimerType.Suspendable, 1);
        // Each successful call adds a new ReplyTime to the label, which shares this timer.
        replyTime = btntxt.gameObject.AddComponent<ReplyTime>();
        replyTime.lbl = btntxt;
        replyTime._timer = _replyTimer;
        Singleton<TimerManager>.Instance.AddTimer(_replyTimer);
        return true;
    }

    /// <summary>
    /// Fires when the cooldown timer runs out. It restores the ad button, removes the countdown
    /// component and timer, and drops the saved entry so that later CheckReply calls return false.
    /// </summary>
    void RefreshText()
    {
        SetReplayBtn();
        replyTime.enabled = false;
        Destroy(replyTime);
        Singleton<TimerManager>.Instance.RemoveTimer(_replyTimer);
        GameSaveManager.Instance.gameData.ShopCoolingTimeList.Remove(GetData(btn.storeItemID));
    }
}
