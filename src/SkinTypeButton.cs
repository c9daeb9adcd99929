/*
 * Forwards a click on this object to the shop panel, asking it to show skins of this button's
 * type.
 */
using UnityEngine;
using Utility;

public class SkinTypeButton : MonoBehaviour
{
    public GlobalConfig.SkinType skinType;
    public SimpleShopPanel shopPanel;
    private void Awake()
    {
        UIEventListener.Get(gameObject).onClick += (go) =>
        {
            shopPanel.AlterShowLevelSkin(skinType);
        };
    }
}
