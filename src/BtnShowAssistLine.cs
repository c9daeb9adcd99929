/*
 * Toggles the level's assist line from a UI button and records in FromUIClick whether it is now
 * visible.
 */
using UnityEngine;
using Utility;

public class BtnShowAssistLine :MonoBehaviour 
{
    public void SwitchAssistLine()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
		LevelLifeTime.Instance.SetAssistLineVisible(!LevelLifeTime.Instance.AssistLine.activeSelf);
		LevelLifeTime.Instance.FromUIClick = LevelLifeTime.Instance.AssistLine.activeSelf;
	}
}
