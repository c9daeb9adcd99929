using UnityEngine;

/// <summary>
/// 分阶段Frame: the stage buttons; a StageBtn opens the chapter of its stage.
/// </summary>
public class ChooseStage : MonoBehaviour
{
    public GameObject mask;
    public Transform twObj;

    /// <summary>
    /// The group of stage buttons.
    /// </summary>
    public GameObject chapterObj;

    /// <summary>
    /// The button of the first stage.
    /// </summary>
    public GameObject chapterOne;

    public void OpenFrame()
    {
        mask.SetActive(true);
        TweenerTools.Instance.OpenTween(null, twObj);
        AndroidReturnKeyCtrl.Instance.UniquePush(CloseFrame);
        // The chapter lesson, once for each player.
        if (PlayerPrefs.GetInt(PlayerMgr.Instance.playerGUID + "GuideChapter") == 0)
        {
            GuideUIPanel.OpenGuidePanel(() => Utility.Helper.AddOrGetComponent<GuideChapter>(gameObject).StartGuide());
        }
    }

    public void CloseFrame()
    {
        mask.SetActive(false);
        TweenerTools.Instance.CloseTween(null, twObj);
    }
}
