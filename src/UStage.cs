/*
 * Serializable wrapper around a single integer stage id.
 */
using System;
	
[Serializable]
public struct UStage
{
	public int id;
}
