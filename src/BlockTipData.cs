/*
 * Serializable value pairing two 2D positions with a list of integer signs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct BlockTipData
{
	public Vector2 objPos;
	
	public Vector2 endPos;
	
	public List<int> dirSign;
}
