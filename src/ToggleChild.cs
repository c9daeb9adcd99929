/*
 * One toggle in a ToggleGurop. It registers itself on Awake and asks the group to activate it on
 * click. When active it shows activObj and hides defaultObj, and the reverse when closed.
 */
using UnityEngine;

public class ToggleChild : MonoBehaviour
{
	public GameObject[] activObj;
	public GameObject[] defaultObj;

	public bool isActive;
	public int index;
	public ToggleGurop toggleGurop;

	public void Awake ()
	{
		toggleGurop.AddTc (this);
		UIEventListener.Get (gameObject).onClick += (go) => {
			toggleGurop.ActiveTc (this);
		};
	}

	/// <summary>
	/// Initial activation waits until Start, after Awake has registered it.
	/// </summary>
	void Start ()
	{
		if (isActive)
			toggleGurop.ActiveTc (this);
	}

	public void Active ()
	{
		for (int i = 0; i < activObj.Length; i++) {
			activObj [i].SetActive (true);
		}
		for (int i = 0; i < defaultObj.Length; i++) {
			defaultObj [i].SetActive (false);
		}
	}

	public void  Close ()
	{
		for (int i = 0; i < defaultObj.Length; i++) {
			defaultObj [i].SetActive (true);
		}
		for (int i = 0; i < activObj.Length; i++) {
			activObj [i].SetActive (false);
		}
	}
}
