/*
 * On click, sends its inspector-set tag to its space; the assignment replaces any earlier click
 * handler.
 */
using UnityEngine;

public class LevelTagButton : MonoBehaviour {

    public LevelSpaceBasic levelSpaceBasic;
    public CusLevelSaveInfo.LevelTag levelTag;

    void Start () 
    {
        UIEventListener.Get(gameObject).onClick = (go) =>
        {
            levelSpaceBasic.LevelTag(levelTag);
        };
	}
}
