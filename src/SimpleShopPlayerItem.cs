/*
 * Shop row for a player skin. It extends SimpleShopItem with a character preview and a button that
 * reads buy, use or in use. ShowItem looks up the LevelSkinConfig from extraValue[1], loads the
 * preview through ShowIcon and sets the button from ownership and the current skin. Clicking buys
 * through the base class when the skin is not owned, and otherwise sends a skin change request. On
 * success, Switch updates PlayerMgr and dispatches PlayerCharacterAlater, which every instance
 * handles to refresh its own button.
 */
using UnityEngine;
using Utility;
using Proto;
using Excel2Json;

public class SimpleShopPlayerItem : SimpleShopItem
{

    public RenderDepthSetting root;
    private Animator playerAnim;
    /// <summary>
    /// Timer that returns the preview to Stand. It is removed before each new one and on destroy.
    /// </summary>
    Timer timer;
    /// <summary>
    /// Set in ShowItem and read by the event handler, the click handler and Switch.
    /// </summary>
    private LevelSkinConfig levelSkinConfig;

    public override void Start()
    {
        Singleton<EventManager>.Instance.AddEventListener(EventID.PlayerCharacterAlater,PlayerCharacterAlater);
        base.Start();
    }

        public override void OnDestroy()
    {
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.PlayerCharacterAlater,PlayerCharacterAlater);
        Singleton<TimerManager>.Instance.RemoveTimer(timer);
        base.OnDestroy();
    }

    /// <summary>
    /// data[0] is the new skin ID. Owned rows for other skins switch to the blue use button, and
    /// the row for the chosen skin hides its button background; rows that are not owned keep their
    /// buy button.
    /// </summary>
    private void PlayerCharacterAlater(params object[] data)
    {
        int levelSkinConfigId = (int)data[0];
        if(levelSkinConfigId != levelSkinConfig.ID && isOwn){
            btnText.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(3001035);
            btnBg.enabled = true;
            btnBg.spriteName = "Btn_Shop_Blue";
        }
        if(levelSkinConfigId == levelSkinConfig.ID){
            btnBg.enabled = false;
        }
    }

    /// <summary>
    /// playerAnim doubles as the loaded flag, so when ShowPlayerSkin calls ShowItem again on a
    /// reused row, no second preview is loaded.
    /// </summary>
    protected override void ShowIcon()
    {
        if (playerAnim != null)
        {
            return;
        }
        LevelSkinConfig levelSkinConfig = Singleton<ConfigDataManager>.Instance.GetConfigData<LevelSkinConfig>(shopConfig.extraValue[1]);
        string prefabName = levelSkinConfig.partName;
        SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(prefabName + ".prefab", (UnityEngine.Object obj, object data) =>
        {
            GameObject playerUI = obj as GameObject;
            if (playerUI == null)
            {
                return;
            }

            // The loaded preview is moved to the UI layer and placed at the origin of root with
            // unit scale.
            UtilTools.SetGameObjctLayer("UI", playerUI, true);
            playerUI.SetActive(true);
            playerUI.transform.SetParent(root.transform);
            playerUI.transform.localPosition = Vector3.zero;
            playerUI.transform.localScale = Vector3.one;

            Renderer[] renders = playerUI.transform.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renders.Length; i++)
            {
                // Accessing Renderer.material gives each renderer its own material instance before
                // the shader is swapped.
                renders[i].material.shader = Shader.Find("Particles/Alpha Blended");
            }

            RenderClipper rc = playerUI.AddComponent<RenderClipper>();
            // The clipper is pointed at the nearest UIPanel above this row.
            rc.targetPanel = transform.GetComponentInParent<UIPanel>();
            rc.Refresh();

            // playerAnim is assigned only after setup, so ClickPlayerAmin does nothing until the
            // preview has loaded.
            playerAnim = playerUI.GetComponentInChildren<Animator>();
            root.SetQue();
        }, null).allowMultiPrefabInstances = true;
    }

    public void ClickPlayerAmin()
    {
        if (playerAnim == null)
            return;

        // Each click plays Run and replaces any pending Stand timer, so rapid clicks restart the
        // delay.
        playerAnim.Play("Run");
        Singleton<TimerManager>.Instance.RemoveTimer(timer);
        timer = Singleton<TimerManager>.Instance.AddTimer(2, () =>
        {
            playerAnim.Play("Stand");
        }, Timer.TimerType.Suspendable, 1);
    }

    public override void ShowItem(ShopConfig shopConfig)
    {
        this.shopConfig = shopConfig;
        // A row with statu 0 is hidden, and the rest of the setup is skipped.
        if (shopConfig.statu == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        levelSkinConfig = Singleton<ConfigDataManager>.Instance.GetConfigData<LevelSkinConfig>(shopConfig.extraValue[1]);
        ShowIcon();
        itemName.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(shopConfig.text);
        // RMB pricing swaps the price icon for rmbObj; other price types leave both objects as
        // they were.
        if (shopConfig.pricetype == (int)GlobalConfig.PriceType.RMB)
        {
            priceTypeIcon.gameObject.SetActive(false);
            rmbObj.SetActive(true);
        }
        //角色道具的标签
        if (shopConfig.tagIcon != ("-1"))
        {
            tag.spriteName = shopConfig.tagIcon;
            tag.enabled = true;
        }
        else
        {
            tag.enabled = false;
        }

        // isOwn is reset on every call, so a reused row works out its ownership again.
        isOwn = false;

        // Only type 6 rows are checked against the owned skins.
        if (shopConfig.type == 6)
        {
            int levelSkinConfigId = shopConfig.extraValue[1];
            if (Singleton<PlayerMgr>.Instance.playerItemMar.IsOwnSkin(levelSkinConfigId))
            {
                isOwn = true;
            }
        }

        itemPrice.transform.localPosition = paidPricePos;
        itemPrice.text = shopConfig.price.ToString();
        btnBg.enabled = true;
        // For example, an owned skin that is the current one shows text 1005096 with no button
        // background. An owned skin that isn't current shows 3001035 on blue, and a skin that
        // isn't owned shows 1005046 on yellow.
        if (isOwn)
        {
            if ((Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin.ID == levelSkinConfig.ID))
            {
                //正在使用
                btnText.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005096);
                btnBg.enabled = false;
            }
            else
            {
                //使用

                btnText.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(3001035); ;

                btnBg.spriteName = "Btn_Shop_Blue";
            }
        }
        else
        {
            btnBg.spriteName = "Btn_Shop_Yellow";
            btnText.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005046);
        }
    }

    /// <summary>
    /// An owned skin that is already in use produces no request.
    /// </summary>
    public override void OnClick4BuyItem()
    {
        if (!isOwn)
        {
            base.OnClick4BuyItem();
        }
        else
        {
            if (Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin.ID != levelSkinConfig.ID)
            {
                Singleton<NetworkSendManager>.Instance.SendChangePlayerSkin(levelSkinConfig.ID, Switch);
            }

        }
    }

    /// <summary>
    /// On failure only the result code is logged, and the button and the player's skin stay as they
    /// were.
    /// </summary>
    private void Switch(ProtoResponseBasic response)
    {
        if (response.resultCode == (int)ResultCode.Succeed)
        {
            btnText.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005096);
            Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin = levelSkinConfig;
            Singleton<EventManager>.Instance.DispatchEvent(EventID.PlayerCharacterAlater, levelSkinConfig.ID);
        }
        else
        {
            Debug.LogError(response.resultCode);
        }
    }
}
