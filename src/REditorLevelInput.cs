/*
 * Holds the editor level manager and a selected-part field, and checks the left mouse button on
 * each update call.
 */
using UnityEngine;
public class REditorLevelInput
{
    CustomEditorLevelManager editorLevel;
    PartObj currSelcetPart;

    public REditorLevelInput(CustomEditorLevelManager editorLevel)
    {
        this.editorLevel = editorLevel;
    }
    public void UpdateEditroLevel()
    {
        if (Input.GetMouseButtonDown(0))
        {
        }
    }
}
