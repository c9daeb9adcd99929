/*
 * Drives the pause panel. Opening plays a sound, fills the labels with the current level's info
 * through UPDLevel, and tweens the panel in. Once the open tween ends, CloseUI becomes the Android
 * return-key handler. Closing tweens the panel out, returns to the level, hides this object, and
 * registers DisplayPausePanel as the return-key handler so the key reopens the pause panel. Switch
 * is the entry point: it sets the object active and then runs OnOpen or OnHided.
 */
using UnityEngine;

public class PNPause : MonoBehaviour, IUIState
{
	public UILabel passCount;
	public UISprite chapterBlock;
	public UILabel chapterName;
	public UILabel levelID;
	public UISprite chapterIcon;
	
	public Transform twObj;
	
	public UILabel storyText;

	public GameObject line;
	public GameObject exitButton;
	
	public UIGrid buttonGrid;
	
	public void ShowPauseInfo()
	{
		Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.ScrollOpen_2.ToString());
		UPDLevel.instance.ShowLevelInfo(levelID,chapterName,passCount,storyText,chapterIcon,chapterBlock,line);
	}
	
	public void OnOpen()
	{
		ShowPauseInfo();
		
		Utility.Singleton<TweenerTools>.Instance.OpenTween(()=>
		                                                   { Utility.Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(new AndroidReturnKeyCtrl.ReturnKeyEvent(CloseUI)); },twObj,true);
	}
	
	
	public void Continue()
	{
		// Pops the handler that OnOpen pushed before CloseUI pushes the next one.
		Utility.Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop();
		CloseUI();
	}
	
	void CloseUI()
	{
		// DisplayPausePanel is pushed only after the tween and BackLevel finish, so the return key
		// reopens pause only once play has resumed.
		Utility.Singleton<TweenerTools>.Instance.CloseTween(()=>{ BackLevel(); Utility.Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(new AndroidReturnKeyCtrl.ReturnKeyEvent(UPDLevel.instance.DisplayPausePanel)); },twObj);
	}
	
	void BackLevel()
	{
		UPDLevel.instance.BackToLevel();
		UPDLevel.instance.pnPause.gameObject.SetActive(false);
		UPDLevel.instance.pnLevel.ShowButtonAnim(true, null);
	}
	
	public void Replay()
	{
		UPDLevel.instance.RePlayLogic(this);
	}
	
	public void OnHided()
	{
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
