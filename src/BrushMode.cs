/*
 * Paints blocks on empty grid cells and lets a pressed block be clicked or dragged, all driven by
 * UpdateMode once per frame. A press on an empty cell sets isDown, and MouseUp paints there on
 * release if the pointer did not move. A press on a block stores it in partObj and pauses the
 * follow camera. Moving more than 2 pixels turns the stroke into a drag that moves the block's
 * render copy. On release MouseUp either clicks the block or moves it to the cell under the
 * pointer, returning it to its old cell when the target is taken or off the grid.
 */
using UnityEngine;

public class BrushMode:EditorLevelMode
{
	/// <summary>
	/// Set by a press on an empty cell; tells CreatePartObj to paint on release and is cleared in
	/// MouseUp.
	/// </summary>
	bool isDown=false;

	/// <summary>
	/// Block pressed at the start of the stroke, or null; cleared once its release is handled.
	/// </summary>
	PartObj partObj;

    Vector3 downStartPos;

    /// <summary>
    /// Becomes true once the pointer is more than 2 screen pixels from downStartPos, and stays true
    /// until the next press; on release it chooses between tap handling and drag handling.
    /// </summary>
    bool isTuDong;

	public override void Enter ()
	{
		partObj = null;

		CustomEditorLevelManager.instance.followCamera.twoPointMode = false;
	}



	public override void UpdateMode ()
	{

        // While Left Control is held nothing is handled, so a press or release in such a frame is
        // not seen.
        if (Input.GetKey(KeyCode.LeftControl))
        {
            return;
        }

        // A second finger cancels the stroke so a two-finger gesture does not paint or drag: a
        // pressed block goes back to its cell unclicked and drops its top order.
        if (Input.touchCount >= 2)
        {
            if (partObj != null) {
                partObj.DeletSortingGroup();
                partObj.RecoverTop();
                partObj.MoveRanderPart(partObj.pos);
                partObj = null;
            }

            // With isDown set, MouseUp is skipped so the cancelled press paints nothing; otherwise
            // partObj is already null and MouseUp only restarts the camera.
            if (!isDown) {
                MouseUp();
            }
            
            isDown = false;
            partObj = null;

			return;
		}


		// Presses over UI are ignored, but the release check below has no such filter, so a
		// release over UI still ends the stroke.
		if (Input.GetMouseButtonDown (0)&&!TouchOnUI()) {

            isTuDong = false;

            downStartPos = Input.mousePosition;

            Vector2 downPos=GetMouseForWorldPos();

			PartObj pressedPart=CustomEditorLevelManager.instance.partCtl.GetPartObj(downPos);

			if (pressedPart!=null) {
				partObj = pressedPart;
				
				CustomEditorLevelManager.instance.followCamera.isStart=false;

			} else {
				isDown = true;
    
			}

            if (pressedPart != null) {

                // The raised top shown here is undone by RecoverTop on release or when a second
                // finger cancels the stroke.
                pressedPart.ShowTop();
            }

        }

		if (Input.GetMouseButtonUp (0)) {

            if (partObj != null) {

                partObj.DeletSortingGroup();
                
                partObj.RecoverTop();
            }

			MouseUp ();
		}

        if (Input.GetMouseButton(0))
        {

            // Example: a press at (100,100) with the pointer now at (101,101) is about 1.41 pixels
            // away and is still a tap; at (103,100) the distance is 3 and the stroke becomes a
            // drag.
            if (!isTuDong && Vector3.Distance(downStartPos, Input.mousePosition) > 2)
            {
                isTuDong = true;

            }

            if(isTuDong&&partObj!=null)
            {
               
                // The unsnapped world point is used so the render copy tracks the pointer; a cell
                // is chosen only on release.
                Vector3 mousePos = CustomEditorLevelManager.instance.wordCame.ScreenToWorldPoint(Input.mousePosition);

                Vector2 pos = new Vector2(mousePos.x, mousePos.y);

                partObj.MoveRanderPart(pos);
            }
        }

    }


	/// <summary>
	/// Paints only for an undragged press on empty ground, and only when no block claims the
	/// snapped cell; CreatePart then checks the grid bounds.
	/// </summary>
	void CreatePartObj(){

		if (isDown&&!isTuDong) {

			Vector2 pos= GetMouseForWorldPos();

			if(!CustomEditorLevelManager.instance.partCtl.IsExistPart(pos)){

				CreatePart (pos);
				
			}

		}


	}
    /// <summary>
    /// The camera restart and the paint attempt come first whatever was pressed; the held block, if
    /// any, is handled afterwards.
    /// </summary>
    public void MouseUp()
    {

        CustomEditorLevelManager.instance.followCamera.isStart = true;


        CreatePartObj();

        isDown = false;

        if (partObj != null)
        {

            if (partObj == null) { return; }

            // A tap puts the render copy back on the block's own cell and clicks the block.
            if (!isTuDong)
            {
                partObj.MoveRanderPart(partObj.pos);
                partObj.OnClickPart();
                partObj = null;
            }
            else
            {



                Vector2 inputPos = GetMouseForWorldPos();

                Vector2 originalPos = partObj.pos;//原位置

                PartObj otherPartObj = CustomEditorLevelManager.instance.partCtl.GetPartObj(inputPos);

                // The move is refused when another block covers the target cell, unless that block
                // lists this one's GUID in excludePartGUID.
                if (otherPartObj != null && otherPartObj != partObj && !otherPartObj.excludePartGUID.Contains(partObj.partGUID))
                {
                    inputPos = originalPos;
                }
                else
                {
                    partObj.MoveRanderPart(inputPos);
                    // Positions are recomputed at the target before IsExistPart checks the block
                    // against the others.
                    partObj.CalculatePositions();

                    if (CustomEditorLevelManager.instance.partCtl.IsExistPart(partObj) || !IsInGrid(inputPos))
                    {

                        inputPos = originalPos;
                    }
                    else {

                        // On success the block rebuilds its model, the neighbours of both the old
                        // and the new cell rebuild theirs, the move is registered for undo with
                        // the old position, and the level is marked unsaved.
                        partObj.InstanceModel();

                        CustomEditorLevelManager.instance.partCtl.AlterAroundPart(originalPos);
                        CustomEditorLevelManager.instance.partCtl.AlterAroundPart(inputPos);

                        CustomEditorLevelManager.instance.undoManager.RegisterMovePart(partObj, originalPos);

						CustomEditorLevelManager.instance.cusLevelInfo.isSave=false;
   
                    }

                }



                
                

                // inputPos is now either the accepted target or the original cell, so the render
                // copy always ends on a cell.
                partObj.MoveRanderPart(inputPos);
                partObj.MoveUndo();

				
				
                partObj = null;

            }

        }

    }


	void CreatePart(Vector2 pos)
	{
		if (!IsInGrid (pos)) {
			return;
		}

		// A block is registered through the undo manager only when a brush widget is selected and
		// its noBrush value is 1, using that widget's skin config; the level is marked unsaved for
		// any in-grid position either way.
		if (CustomEditorLevelManager.instance.uipabel.brushPanel.currSelcetWidget != null && CustomEditorLevelManager.instance.uipabel.brushPanel.currSelcetWidget.useConfig.editirLevelConfig.noBrush==1) {
			
			CustomEditorLevelManager.instance.undoManager.RegisterCreatePart (CustomEditorLevelManager.instance.uipabel.brushPanel.currSelcetWidget.useConfig.skinConfig, pos);

		}

		CustomEditorLevelManager.instance.cusLevelInfo.isSave = false;
	}

	/// <summary>
	/// True when pos is inside the grid: 0 &lt;= x &lt; wide and 0 &lt;= y &lt; high.
	/// </summary>
	bool IsInGrid(Vector2 pos){

		// Example: with wide 8, a snapped x of 7 is inside and 8 is not.
		return CustomEditorLevelManager.instance.wide > pos.x && pos.x >= 0 && CustomEditorLevelManager.instance.high > pos.y && pos.y >= 0;

	}


}
