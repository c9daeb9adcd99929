/*
 * Serializable value pairing a grass name string with an integer index.
 */
using UnityEngine;

[System.Serializable]
public struct DecorateInfo
{
	public string grassName;
	
	public int grassIndex;
}
