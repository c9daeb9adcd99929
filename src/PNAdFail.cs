/*
 * Panel that shows a mask and plays an open tween on twObj when opened; Continue hides the mask
 * and sends the level back to the main scene.
 */
using UnityEngine;
using Utility;
public class PNAdFail : MonoBehaviour, IUIState
{
	public GameObject mask;
	public Transform twObj;
    public void OnClickContinue()
    {
		mask.SetActive(false);
        LevelLifeTime.Instance.levelCtrl.BackMainScene();
    }
    public void OnOpen()
    {
		mask.SetActive(true);
		Singleton<TweenerTools>.Instance.OpenTween(()=>{
			
		},twObj,true);
    }

    public void OnHided()
    {
		
    }

    public void Switch(bool isOpen)
    {
        gameObject.SetActive(isOpen);

        if (isOpen)
        {
            OnOpen();
        }
        else
        {
            OnHided();
        }
    }
}
