using UnityEngine;

/// <summary>
/// 主界面的按钮显示,不涉及逻辑运算
/// </summary>
public class MainUIControl : MonoBehaviour
{
    /// <summary>
    /// The menu buttons, shown once the player has tapped through the welcome screen.
    /// </summary>
    public GameObject buttons;

    /// <summary>
    /// Everything of the main menu that a full-screen panel hides.
    /// </summary>
    public GameObject mainUI;

    /// <summary>
    /// Back to the welcome screen: the menu is shown with its buttons hidden.
    /// </summary>
    public void ResetMainUI2Start()
    {
        SetMainUIActive(true);
        SetButtonsActive(false);
    }

    public void SetButtonsActive(bool isActive)
    {
        buttons.SetActive(isActive);
    }

    public void SetMainUIActive(bool isActive)
    {
        mainUI.SetActive(isActive);
    }
}
