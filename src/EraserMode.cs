/*
 * Deletes blocks by tapping them, and lets a pressed block be dragged to another cell. A press
 * records the block under the pointer and pauses the follow camera; moving more than 2 pixels
 * makes it a drag that moves the block's render copy. On release, a tap registers a delete with
 * the undo manager for a block whose GUID is above 2 and never clicks the block. A drag ends in
 * MouseUp, which moves the block or returns it to its cell. Frames with two or more touches are
 * skipped entirely.
 */
using UnityEngine;

public class EraserMode:EditorLevelMode
{
    bool isDown = false;
    /// <summary>
    /// Becomes true once the pointer is more than 2 screen pixels from downStartPos; on release it
    /// chooses between delete and move.
    /// </summary>
    bool isTuDong;
    Vector3 downStartPos;
    PartObj partObj;
	public override void Enter ()
	{
        partObj = null;
    }
	
	
	
	public override void UpdateMode ()
	{
        // Unlike in the other modes, a held block is not let go here; it stays pressed until a
        // later single-touch release.
        if (Input.touchCount >= 2)
        {
            return;
        }

        // Presses over UI are ignored; releases are not filtered.
        if (Input.GetMouseButtonDown(0) && !TouchOnUI())
        {
            isDown = true;

            isTuDong = false;
            downStartPos = Input.mousePosition;

            Vector2 downPos = GetMouseForWorldPos();

            PartObj pressedPart = CustomEditorLevelManager.instance.partCtl.GetPartObj(downPos);

            if (pressedPart != null)
            {
                partObj = pressedPart;

                CustomEditorLevelManager.instance.followCamera.isStart = false;

            }
            else
            {
                isDown = true;
                partObj = null;
            }


            if (pressedPart != null)
            {

                pressedPart.ShowTop();
            }

           
        }


        if (Input.GetMouseButtonUp(0))
        {
            if(partObj!=null)
            { 
                partObj.RecoverTop();
            }

            if (!isTuDong)
            {
                // Deletion targets the block under the release point, not necessarily the one
                // pressed.
                Vector2 inputPos = GetMouseForWorldPos();

                PartObj tappedPart = CustomEditorLevelManager.instance.partCtl.GetPartObj(inputPos);

                //最下方的那一排不能删
                if (tappedPart != null&&tappedPart.partGUID>2)
                {
                    CustomEditorLevelManager.instance.undoManager.RegisterDelectPart(tappedPart);

                    
                    
                }

                // A tap deletes and never clicks, so the pressed block is let go before MouseUp
                // restores the camera.
                partObj = null;
                MouseUp();
            }
            else
            {
                // For a drag, MouseUp moves the held block or returns it to its cell.
                MouseUp();
            }

        }

        if (Input.GetMouseButton(0))
        {

            // Example: a pointer 3 pixels from the press point is a drag, 1.5 pixels is still a
            // tap.
            if (!isTuDong && Vector3.Distance(downStartPos, Input.mousePosition) > 2)
            {
                isTuDong = true;

            }

            if (isTuDong && partObj != null)
            {

                Vector3 mousePos = CustomEditorLevelManager.instance.wordCame.ScreenToWorldPoint(Input.mousePosition);

                Vector2 pos = new Vector2(mousePos.x, mousePos.y);

                partObj.MoveRanderPart(pos);
            }
        }
    }
    /// <summary>
    /// Same move logic as in the brush mode: the move is refused when another block covers the
    /// target (unless excludePartGUID lists this one) or the target is off grid; otherwise models
    /// rebuild, undo is registered and the level is marked unsaved.
    /// </summary>
    public void MouseUp()
    {
        CustomEditorLevelManager.instance.followCamera.isStart = true;

        isDown = false;

        if (partObj != null)
        {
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

                if (otherPartObj != null && otherPartObj != partObj && !otherPartObj.excludePartGUID.Contains(partObj.partGUID))
                {
                    inputPos = originalPos;
                }
                else
                {
                    partObj.MoveRanderPart(inputPos);
                    partObj.CalculatePositions();

                    if (CustomEditorLevelManager.instance.partCtl.IsExistPart(partObj) || !IsInGrid(inputPos))
                    {

                        inputPos = originalPos;
                    }
                    else {

                        partObj.InstanceModel();

                        CustomEditorLevelManager.instance.partCtl.AlterAroundPart(originalPos);
                        CustomEditorLevelManager.instance.partCtl.AlterAroundPart(inputPos);

                        CustomEditorLevelManager.instance.undoManager.RegisterMovePart(partObj, originalPos);

                        CustomEditorLevelManager.instance.cusLevelInfo.isSave = false;
   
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

    /// <summary>
    /// Example: with high 6, a snapped y of 5 is inside and 6 is not.
    /// </summary>
    bool IsInGrid(Vector2 pos)
    {

        return CustomEditorLevelManager.instance.wide > pos.x && pos.x >= 0 && CustomEditorLevelManager.instance.high > pos.y && pos.y >= 0;

    }
   
}
