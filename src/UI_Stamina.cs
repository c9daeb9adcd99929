/*
 * Shows the player's stamina and the time until it next recovers. Start subscribes to
 * SomethingChanged and Ready2ReLogin and draws once. StaminaDisplay sets the label and the
 * needRefreshing flag, and Update polls the countdown text each frame while that flag is set.
 * OnDestroy removes both listeners.
 */
using Utility;
using UnityEngine;

public class UI_Stamina : MonoBehaviour
{
    public UILabel lblStamina;
    public UILabel lblLeftTime;
    private bool needRefreshing;

    void Start()
    {
        EventManager.Instance.AddEventListener(EventID.SomethingChanged, StaminaDisplay);
        EventManager.Instance.AddEventListener(EventID.Ready2ReLogin, OnReady2ReLogin);
        StaminaDisplay(null);
    }

    void OnDestroy()
    {
        EventManager.Instance.RemoveEventListener(EventID.SomethingChanged,StaminaDisplay);
        EventManager.Instance.RemoveEventListener(EventID.Ready2ReLogin, OnReady2ReLogin);
    }

    // 重登陆前preview moudle会调用PlayerMgr的OnPreviewStaminaSuccess,
    // 以重置playerMgr的数据，次处是为了避免stamina模块会调用playerMgr数据，此处为了流程上的安全性做
    void OnReady2ReLogin(object[] objs)
    {
        // Clearing the flag stops Update from reading PlayerMgr until the next SomethingChanged
        // event.
        needRefreshing = false;
    }

    void StaminaDisplay(object[] obj)
    {
        // In unlimited mode the label switches to a language id. needRefreshing stays true, so the
        // countdown is still polled.
        if(PlayerMgr.Instance.StaminaMgr.noConfine)
        {
            needRefreshing = true;
            lblStamina.GetComponent<UILanguageTxt>().LanguageID = 1005048; // 体力:无限
        }
        else
        {
            // At or above the maximum, the countdown is cleared and polling stops.
            if (PlayerMgr.Instance.StaminaMgr.Stamina >= RTDataManager.Instance.constant.staminaMax)
            {
                needRefreshing = false;
                lblLeftTime.text = string.Empty;
            }
            else
            {
                needRefreshing = true;
            }

            string staminaStr = string.Empty; // 为设计的1005 显示“999+”
            // A value of 1200 with a maximum of 100 is shown as "999+/100".
            if (PlayerMgr.Instance.StaminaMgr.Stamina > 999)
            {
                staminaStr = "999+";
            }
            else
            {
                staminaStr = PlayerMgr.Instance.StaminaMgr.Stamina.ToString();
            }

            lblStamina.text = staminaStr + "/" + RTDataManager.Instance.constant.staminaMax;
        }
    }

    void Update()
    {
        if (needRefreshing)
        {
            lblLeftTime.text = PlayerMgr.Instance.StaminaMgr.GetLeftTimeString();
        }
    }

    public void StaminaBtnClick()
    {
        SimpleShopPanel.OpenSimpleShop(SimpleShopPanel.Tab.ItemTab,false,(ssp)=>
        {
            // Once the shop opens, its CloseUI is registered with the return-key controller.
            AndroidReturnKeyCtrl.Instance.UniquePush(ssp.CloseUI);
        });
    }
}
