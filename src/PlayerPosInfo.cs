/*
 * Pairs a grid-change flag with the cube below the player.
 */
using UnityEngine;



public struct PlayerPosInfo

{

	public bool isChangeGrid;



	public Cube belowCube;

}
