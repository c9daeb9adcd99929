using UnityEngine;
using Utility;
using GlobalConfig;


/// <summary>
/// Holds no behaviour.
/// </summary>
public class PNGuideLevel : MonoBehaviour {
}
