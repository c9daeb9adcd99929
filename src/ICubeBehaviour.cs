/*
 * Single method that takes an integer sorting order for the renderer.
 */
using UnityEngine;



public interface ICubeBehaviour

{

	void SetRendererSortingLayer(int sortingOrder);

}
