/*
 * Base for the spaces in the editor hub, with virtual hooks that do nothing by default. The main
 * interface calls the show, close and filter hooks, the tag buttons call LevelTag, and the more
 * button calls MoreButton.
 */
using UnityEngine;

public class LevelSpaceBasic : MonoBehaviour
{

    public bool isOpenButtonTween;
    public EditorMainInterfacePanel maniInterface;
    public TagPanel tagPanel;

    public virtual void ShowSpace()
    {

    }
    public virtual void CloaseSpace()
    {

    }

    public virtual void StartCull(string cullName)
    {

    }
    public virtual void CloasCull()
    {

    }

    /// <summary>
    /// 更多按钮改变类型
    /// </summary>
    public virtual void LevelTag(CusLevelSaveInfo.LevelTag levelTag)
    {

    }

    /// <summary>
    /// 更多按钮
    /// </summary>
    public virtual void MoreButton()
    {

    }
}
