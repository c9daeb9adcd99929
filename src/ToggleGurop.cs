/*
 * Keeps at most one ToggleChild active by closing the previous one before activating another.
 * SelectTc picks the first child with a given index and does nothing if none matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleGurop : MonoBehaviour
{
	public List<ToggleChild> tcs = new List<ToggleChild> ();

	ToggleChild lasetActiveTc;

	public void  AddTc (ToggleChild tc)
	{
		tcs.Add (tc);
	}

	public void  DeleteTc (ToggleChild tc)
	{
		tcs.Remove (tc);
	}

	public void SelectTc (int index)
	{
		for (int i = 0; i < tcs.Count; i ++) {
			if (tcs [i].index == index) {
				ActiveTc (tcs [i]);
				break;
			}
		}
	}

	public void ActiveTc (ToggleChild tc)
	{
		if (lasetActiveTc != null)
			lasetActiveTc.Close ();
		tc.Active ();
		lasetActiveTc = tc;
	}

	public void HindAllTc ()
	{
		if (lasetActiveTc != null)
			lasetActiveTc.Close ();
		// HindAllTc also closes every child, not only the last active one, and forgets it.
		lasetActiveTc = null;
		for (int i = 0 ; i < tcs.Count ; i ++) {
			tcs[i].Close();
		}
	}
}
