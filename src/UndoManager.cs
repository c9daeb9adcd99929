/*
 * Keeps edit records on a stack. PerformUndo pops the newest record and reverses it. An empty
 * stack does nothing; a null on top is left in place, so the call does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 撤销管理
/// </summary>
public class UndoManager
{
    protected Stack<IUndoCode> undoCodes = new Stack<IUndoCode>();

    protected void RecordUndo(IUndoCode code)
    {
        undoCodes.Push(code);
    }

    public void PerformUndo()
    {
        if (undoCodes.Count <= 0)
            return;
        IUndoCode undoCode = undoCodes.Peek();
        if (undoCode != null)
        {
            undoCode = undoCodes.Pop();
            undoCode.PerformUndo();
        }
    }

    public void ClearUndo()
    {
        undoCodes.Clear();
    }

}
