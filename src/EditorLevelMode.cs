/*
 * Base for editor input modes: Enter, UpdateMode and Leave are empty hooks for subclasses, and two
 * helpers turn the pointer into a snapped world cell and report whether a UI collider lies under
 * it.
 */
using UnityEngine;
public class EditorLevelMode
{
	public EditorLevelMode ()
	{

	}

	public virtual void Enter ()
	{
		
	}
	
	
	
	public virtual void UpdateMode ()
	{
	}
	
	public virtual void Leave ()
	{
	}

	protected Vector2 GetMouseForWorldPos(){

		Vector2 mouseScrPos = Vector2.zero;
		// With exactly two touches, the first touch is used instead of the mouse position.
		if (Input.touchCount == 2) {
			mouseScrPos = Input.GetTouch (0).position;
		} else {
			mouseScrPos = Input.mousePosition;
		}
		Vector3 worldPos = CustomEditorLevelManager.instance.wordCame.ScreenToWorldPoint (mouseScrPos);
		Vector2 inputPos = new Vector2 (worldPos.x, worldPos.y);


		return CustomExtension.IntV2 (inputPos);



	}

	public bool TouchOnUI(){

		RaycastHit hit;

		if (Physics.Raycast (UICamera.currentCamera.ScreenPointToRay (Input.mousePosition), out hit, 100f)) {

			return true;
		}
		return false;

	}
}
