/*
 * Pooled particle effect that plays every ParticleSystem under it, either at a world position or
 * attached to a parent. Unless told otherwise, it hides itself and returns to the pool after the
 * first system's duration plus one second. DestroySelf stops that pending recycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;

public class StandFx : FXBehavior
{
    public override void ActiveObj()
    {
        
    }

    private ParticleSystem[] particles;

    public void PlayFx(Vector3 Pos,bool needRecycle=true)
    {
        myTran.position = Pos;
        myTran.gameObject.SetActive(true);
        if (particles == null)
        {
            // Filled on the first play and reused, so systems added later are not picked up.
            particles = GetComponentsInChildren<ParticleSystem>();
        }
        foreach (ParticleSystem ps in particles)
        {
            ps.Play();
        }
        if (needRecycle)
            StartCoroutine(delayRecycle());
    }

    public void PlayFx(Transform parent, bool needRecycle = true)
    {
        // Stays parented after recycling.
        myTran.parent = parent;
        myTran.localPosition = Vector3.zero;
        myTran.gameObject.SetActive(true);
        if (particles == null)
        {
            particles = GetComponentsInChildren<ParticleSystem>();
        }
        foreach (ParticleSystem ps in particles)
        {
            ps.Play();
        }
        if (needRecycle)
            StartCoroutine(delayRecycle());
    }

    IEnumerator delayRecycle()
    {
        // Timed from particles[0] only, so the first system's duration decides when the whole
        // group is recycled.
        yield return new WaitForSeconds(particles[0].main.duration + 1);

        gameObject.SetActive(false);
        ObjectPoolManager.Instance.Recycle(this);
    }

    public override void DestroySelf()
    {
        base.DestroySelf();
        StopAllCoroutines();
    }
}
