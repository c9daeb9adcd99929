/*
 * Drives a gate object. On enable it runs a one-frame animator reset. If both the sprite renderer
 * and the effect object are assigned, it also waits half a second and registers a timer whose
 * callback raises the material's _floatA value step by step, turning the effect on once the value
 * passes 1. OnClick plays a click sound, disables the BoxCollider and runs EnterLevel, which later
 * re-enables the collider and clears the fade and effect. The shared _timer and alpha fields link
 * GateOpen to ProcessGateLeaf, and OnDisable and OnDestroy stop coroutines and unregister the
 * timer.
 */
using UnityEngine;
using System.Collections;
using Utility;

public class GateLogic : MonoBehaviour
{
    public Animator animator;
    public SpriteRenderer spriteRend;
    public GameObject effect1;

    /// <summary>
    /// Created by GateOpen and handed to TimerManager; OnDisable and OnDestroy pass the same
    /// reference back to RemoveTimer.
    /// </summary>
    private Timer _timer;
    /// <summary>
    /// Running fade value written into the material's _floatA; GateOpen resets it to 0 before each
    /// new timer.
    /// </summary>
    private float alpha;
    void Start()
    {

    }

    void Update()
    {

    }


    public void OnClick()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        animator.enabled = true;
        // Turning the collider off blocks further clicks until EnterLevel turns it back on.
        GetComponent<BoxCollider>().enabled = false;
        animator.Play("");
        StartCoroutine(EnterLevel());
    }


    private IEnumerator EnterLevel()
    {
        // The wait is the length of the layer 0 state at the moment this runs, plus 0.3 seconds;
        // for example, a 1.2 second state gives a 1.5 second wait.
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length + 0.3f);
        animator.Play("");
        yield return new WaitForEndOfFrame();
        animator.enabled = false;
        GetComponent<BoxCollider>().enabled = true;
        // Both references are checked because the fade and the effect are reset together; a gate
        // without them skips this step.
        if (spriteRend != null && effect1 != null)
        {
            spriteRend.material.SetFloat("_floatA", 0f);
            effect1.SetActive(false);
        }
    }


    void OnEnable()
    {
        // Process runs on every enable, while the fade only starts when both visuals are assigned.
        StartCoroutine(Process());
        if (spriteRend != null && effect1 != null)
        {
            StartCoroutine(GateOpen());
        }
    }

    void OnDisable()
    {
        if (spriteRend != null && effect1 != null)
        {
            spriteRend.material.SetFloat("_floatA", 0f);
            effect1.SetActive(false);
            StopAllCoroutines();
            // OnEnable starts the fade again with a new timer.
            Singleton<TimerManager>.Instance.RemoveTimer(_timer);
        }
    }

    IEnumerator Process()
    {
        animator.Play("");
        yield return new WaitForEndOfFrame();
        animator.enabled = false;
        GetComponent<BoxCollider>().enabled = true;
    }

    public IEnumerator GateOpen()
    {
        yield return new WaitForSeconds(0.5f);
        alpha = 0f;
        // Every tick of this timer calls ProcessGateLeaf, which reads and updates the shared alpha
        // field.
        _timer = new Timer(1, ProcessGateLeaf, Timer.TimerType.Suspendable, 100);
        Singleton<TimerManager>.Instance.AddTimer(_timer);
    }

    void ProcessGateLeaf()
    {
        // Each tick adds 0.025, so 40 ticks reach about 1.0 and the effect turns on around the
        // 41st tick, at about 1.025; alpha keeps rising past 1 on later ticks.
        alpha += 0.025f;
        spriteRend.material.SetFloat("_floatA", alpha);
        // The activeSelf check means SetActive(true) is called only once per fade.
        if (alpha > 1f && !effect1.activeSelf)
        {
            effect1.SetActive(true);
        }
    }

    void OnDestroy()
    {
        Singleton<TimerManager>.Instance.RemoveTimer(_timer);
        StopAllCoroutines();
    }
}
