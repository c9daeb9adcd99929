/*
 * Plays the named clip through AudioManager on every click of this object, using the handler that
 * Start registers with UIEventListener.
 */
using UnityEngine;
using Utility;

public class UIButtonPlayAudio : MonoBehaviour
{
    public string audioName;

    public void Start()
    {
        UIEventListener.Get(gameObject).onClick += OnClickObj;
    }

    void OnClickObj(GameObject go)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(audioName, true);
    }
}
