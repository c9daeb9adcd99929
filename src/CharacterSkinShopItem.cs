/*
 * Shows one skin in the skin shop and handles buying or equipping it. ShowItem stores the skin and
 * shop configs, picks one of three looks (equipped via Used, owned via Owned, for sale via
 * SetGoodsInfo) and starts an async load of the skin model. OnClickBuyOrSwitch then either asks
 * the server to change the equipped skin or buys through the player item manager. The replies
 * update this item and, on a switch, the shop's curSelected item.
 */
using UnityEngine;
using Utility;
using Excel2Json;
using Proto;

public class CharacterSkinShopItem : SimplePoolObj
{
    public Transform skinParent;
    public UISprite priceTyp;
    public UILabel priceInf;
    public UILabel status;
    public GameObject buyBtnObj;
    public UILabel buyBtnTxt;
    /// <summary>
    /// Decides what the action button does: true sends a switch request, false starts a purchase.
    /// </summary>
    public bool isOwn;
    /// <summary>
    /// 皮肤配置表
    /// </summary>
    public LevelSkinConfig skinConfig;
    /// <summary>
    /// 商品配置表
    /// </summary>
    public ShopConfig shopConfig;
    public CharacterSkinShop characterSkinShop;
    /// <summary>
    /// Null until the model load callback finds the Anim child; OnClickSkin checks it.
    /// </summary>
    Animator animator;
    Timer timer;
    GameObject chaObj;

    public void ShowItem(LevelSkinConfig skinConfig, ShopConfig shopConfig, CharacterSkinShop characterSkinShop)
    {
        this.characterSkinShop = characterSkinShop;
        this.shopConfig = shopConfig;
        this.skinConfig = skinConfig;
        int skinId = skinConfig.ID;
        isOwn = PlayerMgr.Instance.playerItemMar.IsOwnSkin(skinId);
        // Owned is applied first as a baseline. The constant default skin counts as owned, so when
        // it is not equipped its switch button switches to it.
        Owned();
        if (RTDataManager.Instance.constant.playerSkin == skinId)
        {
            isOwn = true;
            if (PlayerMgr.Instance.playerItemMar.playerSkin.ID == skinId)
            {
                Used();
            }
        }
        else
        {
            // For any other skin, equipped wins, then owned; otherwise the price and buy button
            // are shown from shopConfig.
            if (PlayerMgr.Instance.playerItemMar.playerSkin.ID == skinId)
            {
                Used();
            }
            else
            {
                if (isOwn)
                {
                    Owned();
                }
                else
                {
                    SetGoodsInfo(shopConfig);
                }
            }
        }
        // The model load starts only while no model is attached to this item.
        if (chaObj == null)
        {
            string chaSkinName = skinConfig.partName;
            // Loads the model asynchronously; animator stays null until it arrives, so OnClickSkin
            // before then does nothing.
            AssetsManagerFor5.Instance.AddAssetTask($"{chaSkinName}.prefab", delegate (UnityEngine.Object obj, object par)
            {
                chaObj = obj as GameObject;
                chaObj.transform.parent = skinParent;
                chaObj.transform.localPosition = Vector3.zero;
                Renderer[] rends = chaObj.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < rends.Length; i++)
                {
                    // Every renderer, including inactive ones, gets the alpha blended particle
                    // shader. The RenderClipper added next is pointed at the nearest parent
                    // UIPanel and refreshed.
                    rends[i].material.shader = Shader.Find("Particles/Alpha Blended");
                }

                RenderClipper renderClipper = chaObj.AddComponent<RenderClipper>();
                renderClipper.targetPanel = transform.GetComponentInParent<UIPanel>();
                renderClipper.Refresh();
                chaObj.transform.localScale = new Vector3(150, 150, 150);
                UtilTools.SetGameObjctLayer("UI", chaObj, true);
                animator = chaObj.transform.Find("Anim").GetComponent<Animator>();

                AnimEvent animEvent = Helper.AddOrGetComponent<AnimEvent>(animator.gameObject);
                animEvent.isRecAniEve = false;
            }, null);
        }
    }

    /// <summary>
    /// 设置商品信息
    /// </summary>
    void SetGoodsInfo(ShopConfig shopConfig)
    {
        priceTyp.enabled = true;
        priceInf.enabled = true;
        status.enabled = false;
        priceInf.text = shopConfig.price.ToString();
        buyBtnObj.SetActive(true);
        buyBtnTxt.text = RTDataManager.Instance.GetLanguageTxtById(1005046);
    }


    public void OnClickSkin()
    {
        if (animator == null)
            return;
        animator.Play("Run");
        // Update(0f) makes the animator apply the Run state at once rather than on its next frame.
        animator.Update(0f);
        // Removing the old timer first means rapid clicks restart the two second wait instead of
        // queuing several returns to Stand. The new timer fires once (repeat count 1).
        TimerManager.Instance.RemoveTimer(timer);
        timer = TimerManager.Instance.AddTimer(2f, delegate ()
        {
            animator.Play("Stand");
        }, Timer.TimerType.Suspendable, 1u);
    }

    void OnDestroy()
    {
        // Drops any pending return to Stand when this item is destroyed.
        TimerManager.Instance.RemoveTimer(timer);
    }

    public void OnClickBuyOrSwitch()
    {
        if (isOwn)
        {
            NetworkSendManager.Instance.SendChangePlayerSkin(skinConfig.ID, Switch);
        }
        else
        {
            PlayerMgr.Instance.playerItemMar.BuyItem(shopConfig, Buy);
        }
    }

    /// <summary>
    /// Purchase result callback: only success changes state, and a failure is only logged.
    /// </summary>
    void Buy(bool isDone)
    {
        if (isDone)
        {
            BuySucceed();
        }
        else
        {
            Debug.LogError("购买失败...");
        }
    }

    void Switch(ProtoResponseBasic response)
    {
        if (response.resultCode == (int)ResultCode.Succeed)
        {
            // Resets the previously equipped item, still held in curSelected, to the owned look.
            // This must happen before Used below replaces curSelected with this item, or these
            // lines would hit this item instead. The local player skin is then set to match the
            // server.
            characterSkinShop.curSelected.status.text = RTDataManager.Instance.GetLanguageTxtById(1005097);
            characterSkinShop.curSelected.buyBtnObj.SetActive(true);
            characterSkinShop.curSelected.buyBtnTxt.text = RTDataManager.Instance.GetLanguageTxtById(3001035);
            Used();
            PlayerMgr.Instance.playerItemMar.playerSkin = skinConfig;
        }
        else
        {
            Debug.LogError(response.resultCode);
        }
    }

    /// <summary>
    /// Setting isOwn makes the next click on this item send a switch request instead of another
    /// purchase.
    /// </summary>
    void BuySucceed()
    {
        Owned();
        PlayerMgr.Instance.playerItemMar.AddSkin(skinConfig.ID);
        isOwn = true;
    }

    void Used()
    {
        priceTyp.enabled = false;
        priceInf.enabled = false;
        status.enabled = true;
        status.text = RTDataManager.Instance.GetLanguageTxtById(1005096);
        // In the shown code, Used is the only place that sets curSelected, so the item showing the
        // equipped state is the one Switch later resets.
        characterSkinShop.curSelected = this;
        buyBtnObj.SetActive(false);
    }

    void Owned()
    {
        priceTyp.enabled = false;
        priceInf.enabled = false;
        status.enabled = true;
        status.text = RTDataManager.Instance.GetLanguageTxtById(1005097);
        buyBtnObj.SetActive(true);
        buyBtnTxt.text = RTDataManager.Instance.GetLanguageTxtById(3001035);
    }
}
