using UnityEngine;

/// <summary>
/// Sits on the object of a model's Animator to receive its animation events; isRecAniEve off
/// (as for a shop preview) means they are not handled.
/// </summary>
public class AnimEvent : MonoBehaviour
{
    public bool isRecAniEve = true;
}
