/*
 * Plays one fixed animator state per method (Run, Stand or Jump) on the assigned Animator, for
 * hooking up to UI events.
 */
using UnityEngine;

public class UIANIMPlay : MonoBehaviour
{
    public Animator PlayerAnim;

    public void PlayRun()
    {
        PlayerAnim.Play("Run");
    }

    public void PlayStand()
    {
        PlayerAnim.Play("Stand");
    }

    public void PlayJump()
    {
        PlayerAnim.Play("Jump");
    }
}
