/*
 * Contract with a paired, parameterless OnLine and OffLine method.
 */
using UnityEngine;




public interface IController

{

	void OnLine();



	void OffLine();

}
