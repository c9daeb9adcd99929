/*
 * Prompts for a name. OK passes true and the text to the ShowInput callback only when the text is
 * non-empty, Cancel passes false. Both then hide the panel.
 */
using UnityEngine;
using System;

public class ImportPanel : MonoBehaviour
{
	public UIInput levelName;
	public UILabel tabelName;
	Action<bool,string> callBack;
	public void ShowInput (Action<bool,string> callBack)
	{
		this.callBack = callBack;
		gameObject.SetActive (true);
	}

	public void OK ()
	{
		if (levelName.value != null && levelName.value != string.Empty) {
			callBack (true, levelName.value);
			gameObject.SetActive (false);
		}
	}

	public void Cancel ()
	{
		callBack (false, string.Empty);
		gameObject.SetActive (false);
	}
}
