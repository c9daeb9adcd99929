/*
 * Drives the rating prompt. The five-star button opens a store or contact URL chosen by platform.
 * When the app resumes afterwards, the panel switches to thanks. The other button shows a text
 * form. Sending non-empty text hides the form and the close button, shows thanks, and reports the
 * text. Closing calls RatingEliciting.CloseOnce and Done calls CloseEver. Every hide plays the
 * start panel's begin animation, so the level flow continues however the prompt ends.
 */
using UnityEngine;

public class PNSuggest : MonoBehaviour, IUIState
{
	public GameObject fiveStar;
	public GameObject shit;
	public GameObject thanks;
	
	public GameObject closeBtn;
	
	public UILabel labShit;
	
	public bool isClick5Star = false;
	
	public void OnClickClose()
	{
		Utility.Singleton<RatingEliciting>.Instance.CloseOnce();
		Switch(false);
	}
	public void OnClick5Star()
	{
		isClick5Star = true;
		
		if (Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL(GlobalConfig.androidStoreURL);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL(GlobalConfig.contectUrl);
		}
		else
		{
			Application.OpenURL(GlobalConfig.contectUrl);
		}
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("OnApplicationPause"+pauseStatus);
		// A false pauseStatus means the app has regained focus. The flag limits the thanks view to
		// returns from the store link.
		if(isClick5Star &&  !pauseStatus)
		{
			fiveStar.SetActive(false);
			thanks.SetActive(true);
		}
	}
	
	public void OnClickShit()
	{
		fiveStar.SetActive(false);
		shit.SetActive(true);
	}
	
	public void OnClickSendShit()
	{
		// Empty text does nothing, so the form stays open.
		if(!string.IsNullOrEmpty(labShit.text))
		{
			shit.SetActive(false);
			closeBtn.SetActive(false);
			thanks.SetActive(true);
			
			Utility.Singleton<TalkingDtatTools>.Instance.PlayerShit(labShit.text);
		}
	}
	
	public void OnClickDone()
	{
		Utility.Singleton<RatingEliciting>.Instance.CloseEver();
		Switch(false);
	}
	
	
	public void OnOpen()
	{
		// Cleared on each opening so an earlier store visit does not trigger thanks.
		isClick5Star = false;
		closeBtn.SetActive(true);
	}
	
	
	public void OnHided(){
		UPDLevel.instance.pnStart.beginUI.ShowBeginAnim();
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
