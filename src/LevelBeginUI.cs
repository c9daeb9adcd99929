/*
 * Drives a level's intro card: Reset hides and rewinds its tweens, ShowBeginAnim fades them in,
 * and a screen tap plays the exit tween before starting the game.
 */
using UnityEngine;

public class LevelBeginUI : MonoBehaviour {
	
	public UITweener title;
	public UITweener contentBg;
	public UITweener contentTxt;
	public UITweener nextFlag;
	
	public UITweener beginUI;
	
	public GameObject storyInfoObj;


    public void Reset()
    {
		title.GetComponent<UIWidget>().alpha = 0;
		contentBg.GetComponent<UIWidget>().alpha = 0;
		contentTxt.GetComponent<UIWidget>().alpha = 0;
		nextFlag.GetComponent<UIWidget>().alpha = 0;
        title.ResetToBeginning();
        contentBg.ResetToBeginning();
        contentTxt.ResetToBeginning();
        nextFlag.ResetToBeginning();
        storyInfoObj.SetActive(false);
    }

    public void ShowBeginAnim()
    {
        title.PlayForward();
        storyInfoObj.SetActive(true);
        contentBg.PlayForward();
        contentTxt.PlayForward();
        nextFlag.PlayForward();

    }

	public void OnClickScreen()
	{
		beginUI.PlayForward();
		// oneShot drops the handler after one run, so BeginGame is not called again when beginUI
		// plays later.
		beginUI.AddOnFinished(()=>{
			UPDLevel.instance.pnStart.BeginGame();
		}).oneShot = true;
	}
}
