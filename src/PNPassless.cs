/*
 * Panel whose only action replays the level through UPDLevel; its open and hide hooks are empty.
 */
using UnityEngine;
using Utility;

public class PNPassless : MonoBehaviour, IUIState {
	public MyUITexture myUITexture;

	public void RePlay()
	{
		UPDLevel.instance.RePlayLogic(this);
	}

	public void OnHided()
	{}
	public void OnOpen()
	{}
	
	public void Switch(bool isOpen)
	{
		gameObject .SetActive(isOpen);
		
		if(isOpen)
		{
			OnOpen();
		}
		else
		{
			OnHided();
		}
	}
}
