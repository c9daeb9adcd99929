/*
 * Shows scroll hint arrows beside a scroll view, checked each frame after layout. Both hide when
 * the content exceeds the clip region by less than 100 units. Otherwise zuo shows once progress
 * passes 0.01, and you hides past 0.91.
 */
using UnityEngine;

public class PanelArrows : MonoBehaviour
{
	public GameObject zuo;
	public GameObject you;
	public UIScrollView uiscrollView;
	public bool isHorizontal = true;
	
	public void AddUIScrollView (UIScrollView uiscrollView)
	{
		this.uiscrollView = uiscrollView;
	}

	public void LateUpdate ()
	{
		if (uiscrollView == null) {
			return;
		}
		if (isHorizontal) {
			// Horizontal mode compares content width with clip z; vertical compares height with
			// clip w.
			if (uiscrollView.bounds.size.x - uiscrollView.panel.baseClipRegion.z < 100f) {
				zuo.SetActive (false);
				you.SetActive (false);
				return;
			}
			you.SetActive (true);
		} else {
			if (uiscrollView.bounds.size.y - uiscrollView.panel.baseClipRegion.w < 100f) {
				zuo.SetActive (false);
				you.SetActive (false);
				return;
			}
			you.SetActive (true);
		}
		if (uiscrollView.progress > 0.01f) {
			zuo.SetActive (true);
		} else {
			zuo.SetActive (false);
		}

		if (uiscrollView.progress > 0.91f) {
			you.SetActive (false);
		}
	}

	void OnMomentumMove ()
	{
		Debug.Log (uiscrollView.mScroll + "   ");
	}
}
