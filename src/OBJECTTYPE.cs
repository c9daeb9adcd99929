/*
 * Object kinds with explicit values 1 to 3, so the default value 0 matches no member.
 */
using UnityEngine;









public enum OBJECTTYPE

{

	OBJECT = 1,

	SPRITE = 2,

	AUDIO = 3,

}
