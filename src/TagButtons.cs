/*
 * A tag filter button: it hides itself while its tag is the panel's current tag, and a click
 * passes its tag to the panel.
 */
using UnityEngine;

/// <summary>
/// tag按钮
/// </summary>
public class TagButtons : MonoBehaviour
{
    public CusLevelSaveInfo.LevelTag levelTag;
    public TagPanel tagPanel;

    public void ShowTagButton()
    {
        if (tagPanel.currTag == levelTag)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = (go) => {
            tagPanel.OnClickTag(levelTag);
        };
    }
}
