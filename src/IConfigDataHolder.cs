/*
 * Supplies a list of config records along with their runtime Type.
 */
using System.Collections.Generic;
using System;

public interface IConfigDataHolder
{
	List<IConfigData> GetDataList();
	
	Type GetConfigType();
}
