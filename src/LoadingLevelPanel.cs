using UnityEngine;

/// <summary>
/// The overlay over the UI while a level loads (UIManager.loadingLevelPanel).
/// </summary>
public class LoadingLevelPanel : MonoBehaviour
{
    public void ShowLoading()
    {
        gameObject.SetActive(true);
    }

    public void CloseLoading()
    {
        gameObject.SetActive(false);
    }
}
