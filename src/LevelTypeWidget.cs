/*
 * Forwards a click, with its id read as a LevelType, to the panel.
 */
using UnityEngine;

public class LevelTypeWidget : MonoBehaviour{

    public LevelTypePanel panel;

    public int id;

    public void OnClickWidget()
    {
        panel.SelectLevelWidget(this);
    }
}
