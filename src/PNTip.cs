/*
 * Confirmation dialog shown over the level behind a mask. Confirm sets UPDLevel.isAddCubes, sets
 * the drag cube's sprite to the level panel's block name, refreshes that icon, and calls
 * AlaterStar. Cancel only closes. Both pop the return-key handler that OnOpen pushed once its
 * tween finished. Closing tweens the dialog out, returns to the level and hides the panel.
 */
using DG.Tweening;
using UnityEngine;

public class PNTip : MonoBehaviour,IUIState {
	
	public Transform twObj;
	
	public UILabel tip;
	
	public UISprite star;
	
	public GameObject mask;

	public void Confirm()
	{
		Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
		UPDLevel.instance.isAddCubes = true;
		UPDLevel.instance.pnLevel.cubeDrag.spriteName = UPDLevel.instance.pnLevel.blockName;
		UPDLevel.instance.pnLevel.SetDragCubeIcon();
		UPDLevel.instance.pnLevel.AlaterStar();
		
		Utility.Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop();
		CloseUI();
	}

	public void Cancel()
	{
		Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
		Utility.Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop();
		CloseUI();
	}
	
	void CloseUI()
	{
		// The mask stays active until the close tween completes and is cleared only then.
		Utility.Singleton<TweenerTools>.Instance.CloseTween(()=>{ GeneralLogic();mask.SetActive(false); },twObj);
	}

	void GeneralLogic(){
		UPDLevel.instance.BackToLevel();
		UPDLevel.instance.pnTip.gameObject.SetActive(false);
	}
	
	void OnMyTwAlpOut()
	{
		Switch(false);
	}
	
	public void OnOpen()
	{
		mask.SetActive(true);
		Utility.Singleton<TweenerTools>.Instance.OpenTween(()=>{ Utility.Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(new AndroidReturnKeyCtrl.ReturnKeyEvent(CloseUI)); },twObj,true);
	}


	public void OnHided(){
	}

	public void Switch(bool isOpen)
	{
		gameObject.SetActive(isOpen);
		if (isOpen)
			OnOpen();
		else
			OnHided();
	}
}
