/*
 * Named constants for the layer indices 0, 9, 11, 12, 13 and 14.
 */
using UnityEngine;



public static class Layers

{

	public const int Default = 0;



	public const int Player = 9;



	public const int Item = 11;



	public const int Ground = 12;



	public const int Block = 13;



	public const int Guide3D = 14;

}
