/*
 * On click, asks whichever space the main interface currently shows to load more levels, reaching
 * it through the editor panel.
 */
using UnityEngine;

public class MoreButtonWidget : MonoBehaviour {

    public OtherLevelListPanel otherLevelPanel;
	// Use this for initialization
    public void Awake()
    {
        UIEventListener.Get(gameObject).onClick = (go) =>
        {
            otherLevelPanel.editorLevelPanel.editorMainInter.currShowSpace.MoreButton();
        };
    }

}
