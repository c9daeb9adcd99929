/*
 * Passes its inspector-set background type to the find space on click, which re-queries.
 */
using UnityEngine;

public class FindSpaceLevelTypeButton : MonoBehaviour {

    public FindSpaceLevelPanel findSpacePanel;
    public GlobalConfig.LevelType levelType;

    private void Start()
    {
        UIEventListener.Get(gameObject).onClick += (go) =>
        {
            findSpacePanel.ClickLevelType(levelType);
        };
    }
}
