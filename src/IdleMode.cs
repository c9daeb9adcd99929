/*
 * Hides the background and disables the world camera on Enter, and turns both back on in Leave; no
 * per-frame input is handled.
 */
using UnityEngine;

public class IdleMode:EditorLevelMode
{

	public override void Enter ()
	{
		

        CustomEditorLevelManager.instance.backGround.gameObject.SetActive (false);

		CustomEditorLevelManager.instance.wordCame.enabled = false;
	}


	

	public override void Leave ()
	{

		CustomEditorLevelManager.instance.backGround.gameObject.SetActive(true);

		CustomEditorLevelManager.instance.wordCame.enabled = true;
	}
}
