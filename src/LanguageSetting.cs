/*
 * Language choices valued 0 to 10 in declaration order, with Chinese first.
 */
using UnityEngine;






using SyncData;



public enum LanguageSetting

{

	Chinese,
	
	Chinesese,

	English,

	Portuguese,

	Spanish,

	Russian,

	German,

	French,

	Japanese,

	Korean,

	Arabic

}
