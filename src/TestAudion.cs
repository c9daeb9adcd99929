/*
 * Draws three immediate-mode GUI buttons, each asking the AudioManager singleton to play a named
 * clip. The second button also passes true as an extra argument.
 */
using Utility;
using UnityEngine;

public class TestAudion : MonoBehaviour
{
    private void OnGUI()
    {
        if(GUILayout.Button("A1"))
        {
            
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion("area_occupy");
        }
        if (GUILayout.Button("A2"))
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion("area_unlock",true);
        }
        if (GUILayout.Button("A3"))
        {
            
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion("building_bar");
        }
    }
}
