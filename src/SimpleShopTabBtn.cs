/*
 * Tab button that switches the linked shop panel to its stored tab, then sets its own toggle.
 */
using UnityEngine;

public class SimpleShopTabBtn : MonoBehaviour {
    public SimpleShopPanel simpleShopPanel;
    public SimpleShopPanel.Tab tab;
    public UIToggle toggle;

    public void OpenTab()
    {
        simpleShopPanel.SwitchTab(tab);
        toggle.value = true;
    }
}
