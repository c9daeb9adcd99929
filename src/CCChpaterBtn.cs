/*
 * Button component with a click handler that has an empty body.
 */
using UnityEngine;

public class CCChpaterBtn : MonoBehaviour {
    public void CCChpaterBtnClick()
    {
    }
}
