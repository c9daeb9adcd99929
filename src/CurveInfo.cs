/*
 * Value pairing a 2D curve point with a horizontal distance.
 */
using UnityEngine;



public struct CurveInfo

{

    public Vector2 curvePoint;

    public float horDis;

}
