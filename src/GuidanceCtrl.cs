/*
 * Holds the running guide and tears it down: OffLine stops the guide and destroys its object, then
 * hides GuideUIPanel with PanelHideType.Destroy outside replays or only closes its guide during a
 * replay, and clears guideBaisc so a second call does nothing.
 */
using UnityEngine;
using Utility;
/// <summary>
/// 游戏引导   UI CONTROLLER 
/// </summary>
public class GuidanceCtrl : IController
{
    public GameObject curGuideObj;
    public GuideBasic guideBaisc;
    public void OffLine()
    {
        if (guideBaisc != null)
        {
            GameObject obj = guideBaisc.gameObject;
            guideBaisc.StopGuide();
            GameObject.Destroy(obj);
            if (!Singleton<LevelMgr>.Instance.isReplay)
            {
                SingletonMonoBehaviour<Utility.UIManager>.Instance.HidePanel("GuideUIPanel", PanelHideType.Destroy);
            }
            else
            {
                GuideUIPanel guide = SingletonMonoBehaviour<Utility.UIManager>.Instance.GetPanelDecorator<GuideUIPanel>(true);
                if (guide != null)
                    guide.CloseGuide();
            }
            guideBaisc = null;
        }
    }

    public void OnLine()
    {
 
    }

    public void MakeAlphaTween(GameObject go)
    {
        Helper.AddOrGetComponent<TweenAlpha>(go);
    }
}
