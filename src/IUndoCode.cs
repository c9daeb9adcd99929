/*
 * Undo contract; the params array of RecordUndo is empty when it is called without arguments.
 */
using UnityEngine;



public interface IUndoCode

{

	void RecordUndo(params object[] data);



	void PerformUndo();

}
