/*
 * A filter button: clicking it redraws the load panel's current list limited to its level type.
 */
using UnityEngine;

public class LoadLevelTypeBuuton : MonoBehaviour {

    public GlobalConfig.LevelType levelType;

    public LoadLevelPanel loadLevelPanel;

    private void Start()
    {
        //初始化类型后的按钮事件
        UIEventListener.Get(gameObject).onClick += (go) => {
            loadLevelPanel.ShowLevelType(levelType);
        };
    }
}
