/*
 * Single parameterless OnUpdate callback for objects driven by updates.
 */
using UnityEngine;



public interface IUpdater

{

	void OnUpdate();

}
