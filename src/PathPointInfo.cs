/*
 * Pairs a 2D path point with a Platform reference.
 */
using UnityEngine;



public struct PathPointInfo

{

	public Vector2 point;

	public Platform pla;

}
