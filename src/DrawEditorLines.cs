/*
 * Component that only declares a private list of points.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawEditorLines : MonoBehaviour {

	private List<Vector3> drawLins;

}
