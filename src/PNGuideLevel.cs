/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;
using Utility;
using static GlobalConfig;


public class PNGuideLevel : MonoBehaviour {
}
