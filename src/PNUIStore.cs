/*
 * Tabbed store panel holding three PNStoreView lists. Each Open*View method plays a click sound,
 * slides the titleBg highlight to the chosen tab button and shows one view while hiding the other
 * two. It also colours the chosen tab label white and the others black. ShowStorePanel and
 * CloseFrame play StoreTween forward and backward, and CloseFrame deactivates the panel when the
 * reverse tween finishes.
 */
using UnityEngine;
using Utility;
using System.Collections.Generic;
using Excel2Json;

public class PNUIStore : UIPanelDecorator
{
    public PNStoreView goldView;
    public PNStoreView staminaView;
    public PNStoreView tipView;
    public TweenPosition StoreTween;
    public TweenPosition titleBg;
    public Transform btnGold;
    public Transform btnStamina;
    public Transform btnTip;

    void Start()
    {

    }

    void SetBgAnim(Vector3 targetPosLocal)
    {
        // Starting from the current position lets a tab switch during a running slide continue
        // from where the highlight is. The target sits two units above the button.
        titleBg.from = titleBg.transform.localPosition;
        titleBg.to = targetPosLocal + Vector3.up * 2f;
        titleBg.ResetToBeginning();
        titleBg.PlayForward();
    }

    /// <summary>
    /// 原来商店界面的初始化
    /// </summary>
    public void InitStorePanel()
    {
    }

    public void ShowStorePanel()
    {
        gameObject.SetActive(true);
        StoreTween.PlayForward();
    }

    List<ShopConfig> GetStoreConfigList(int id)
    {
        List<ShopConfig> lists = new List<ShopConfig>();
        // Keeps the configs whose page equals id, in the dictionary's enumeration order.
        foreach (var config in RTDataManager.Instance.GD_StoreConfig.Values)
        {
            if (config.page == id)
                lists.Add(config);
        }
        return lists;
    }

    public void OpenGoldView()
    {
        AudioManager.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        SetBgAnim(btnGold.localPosition);
        goldView.gameObject.SetActive(true);
        staminaView.gameObject.SetActive(false);
        tipView.gameObject.SetActive(false);
        btnGold.GetComponentInChildren<UILabel>().color = Color.white;
        btnStamina.GetComponentInChildren<UILabel>().color = Color.black;
        btnTip.GetComponentInChildren<UILabel>().color = Color.black;
    }

    public void OpenStaminaView()
    {
        AudioManager.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        // With Chinese selected, the highlight target moves 15 units left of the stamina button;
        // other languages use the button position as is.
        if (GameSaveManager.Instance.localSettingData.languageSet == LanguageSetting.Chinese)
        {
            SetBgAnim(btnStamina.localPosition + Vector3.left * 15);
        }
        else
        {
            SetBgAnim(btnStamina.localPosition);
        }
        goldView.gameObject.SetActive(false);
        staminaView.gameObject.SetActive(true);
        tipView.gameObject.SetActive(false);
        btnGold.GetComponentInChildren<UILabel>().color = Color.black;
        btnStamina.GetComponentInChildren<UILabel>().color = Color.white;
        btnTip.GetComponentInChildren<UILabel>().color = Color.black;
    }

    public void OpenTipView()
    {
        AudioManager.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        SetBgAnim(btnTip.localPosition);
        goldView.gameObject.SetActive(false);
        staminaView.gameObject.SetActive(false);
        tipView.gameObject.SetActive(true);
        btnGold.GetComponentInChildren<UILabel>().color = Color.black;
        btnStamina.GetComponentInChildren<UILabel>().color = Color.black;
        btnTip.GetComponentInChildren<UILabel>().color = Color.white;
    }

    EventDelegate eventDele;
    public void CloseFrame()
    {
        // The delegate is kept in a field so the callback can remove itself. Without that, every
        // close would add another handler, and earlier ones would run again when later reverse
        // tweens finish.
        eventDele = new EventDelegate(() =>
        {
            StoreTween.RemoveOnFinished(eventDele);
            gameObject.SetActive(false);
        });
        StoreTween.AddOnFinished(eventDele);
        StoreTween.PlayReverse();
    }
}
