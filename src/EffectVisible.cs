/*
 * Fades in the tint of the renderer's first material: Start zeroes the alpha of a copy of its
 * _TintColor and registers a timer with the shared manager, and each ProcessGateLeaf call raises
 * that alpha and writes the colour back.
 */
using Utility;
using UnityEngine;

public class EffectVisible : MonoBehaviour
{
    Renderer rend;
    Timer timer;
    Color tintColor;
    void Start()
    {
        rend = this.GetComponent<Renderer>();
        tintColor = rend.materials[0].GetColor("_TintColor");
        tintColor.a = 0;
        timer = new Timer(1, ProcessGateLeaf, Timer.TimerType.Suspendable, 60);
        Singleton<TimerManager>.Instance.AddTimer(timer);
    }

    void ProcessGateLeaf()
    {
        // The alpha grows from the cached field, not from the material, so 60 calls take it from 0
        // to 60 × 0.0062 = 0.372.
        tintColor.a += 0.0062f;
        rend.materials[0].SetColor("_TintColor", tintColor);
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        if (timer != null)
        {
            Singleton<TimerManager>.Instance.RemoveTimer(timer);
        }
        // Reading materials in Start made this renderer its own copies; they go with it.
        if (rend != null)
        {
            foreach (Material mat in rend.materials)
            {
                Destroy(mat);
            }
        }
    }
    
   
}
