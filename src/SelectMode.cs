/*
 * Lets the user tap a block to click it or drag it to another cell, with no painting or deleting.
 * A press records the block under the pointer and pauses the follow camera. A drag of more than 2
 * pixels moves its render copy, and MouseUp then clicks the block or moves it, registering undo,
 * or returns it to its cell. Enter turns the camera's twoPointMode off and Leave turns it back on.
 * Frames with Left Control held are skipped.
 */
using UnityEngine;

public class SelectMode:EditorLevelMode
{
    PartObj partObj;

    Vector3 downStartPos;

    bool isTuDong=false;

    public override void Enter()
    {
        partObj = null;

        CustomEditorLevelManager.instance.followCamera.twoPointMode = false;
    }



    public override void UpdateMode()
    {

        if (Input.GetKey(KeyCode.LeftControl))
        {
            return;
        }

        // A second finger cancels any drag, the block going back to its cell unclicked, and
        // MouseUp gives the gesture to the camera.
        if (Input.touchCount >= 2)
        {
            if (partObj != null)
            {
                partObj.DeletSortingGroup();
                partObj.MoveRanderPart(partObj.pos);
                partObj = null;
            }

            // MouseUp runs here with partObj already null, so it only restarts the camera.
            MouseUp();

            partObj = null;

            return;
        }


        // There is no UI check here, so a press over UI can still pick up a block.
        if (Input.GetMouseButtonDown(0))
        {

            isTuDong = false;

            downStartPos = Input.mousePosition;

            Vector2 downPos = GetMouseForWorldPos();

            PartObj pressedPart = CustomEditorLevelManager.instance.partCtl.GetPartObj(downPos);

            if (pressedPart != null)
            {
                partObj = pressedPart;

                CustomEditorLevelManager.instance.followCamera.isStart = false;

            }

        }

        // Only the sorting group is removed here; this mode never raises a block's top.
        if (Input.GetMouseButtonUp(0))
        {

            if (partObj != null)
            {

                partObj.DeletSortingGroup();
            }

            MouseUp();
        }

        if (Input.GetMouseButton(0))
        {

            // Example: a press at (100,100) with the pointer now at (102,101) is about 2.24 pixels
            // away, which makes it a drag.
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
    /// The camera always restarts first; a held block is then clicked on a tap or moved on a drag.
    /// </summary>
    public void MouseUp()
    {

        CustomEditorLevelManager.instance.followCamera.isStart = true;

        
        if (partObj != null)
        {

            if (partObj == null) { return; }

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
                    partObj.CalculatePositions();

                    if (CustomEditorLevelManager.instance.partCtl.IsExistPart(partObj) || !IsInGrid(inputPos))
                    {

                        inputPos = originalPos;
                    }
                    else
                    {

                        // On success the block and the neighbours of both cells rebuild their
                        // models, undo is registered with the old position, and the level is
                        // marked unsaved.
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
    /// Example: with wide 8 and high 6, cell (7,5) is inside and (8,5) is not.
    /// </summary>
    bool IsInGrid(Vector2 pos)
    {

        return CustomEditorLevelManager.instance.wide > pos.x && pos.x >= 0 && CustomEditorLevelManager.instance.high > pos.y && pos.y >= 0;

    }

	/// <summary>
	/// Leave is the only place in these modes that sets twoPointMode back to true.
	/// </summary>
	public override void Leave ()
	{
		CustomEditorLevelManager.instance.followCamera.twoPointMode = true;
	}




}
