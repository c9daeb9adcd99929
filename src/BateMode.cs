/*
 * Editor mode whose Enter, UpdateMode and Leave all do nothing.
 */
using UnityEngine;

public class BateMode:EditorLevelMode
{

	public override void Enter ()
	{

	}



	public override void UpdateMode ()
	{
	}

	public override void Leave ()
	{
	}
}
