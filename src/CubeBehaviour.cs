/*
 * Caches all child renderers, inactive ones included, on Start and registers itself on the
 * ConfigurableObject so one call sets their sorting order.
 */
using UnityEngine;

public class CubeBehaviour : MonoBehaviour,ICubeBehaviour
{
    Renderer[] allRenderer;

    // Use this for initialization
    void Start()
    {
        allRenderer = GetComponentsInChildren<Renderer>(true);
        GetComponent<ConfigurableObject>().cubeBehaviour = this;
    }

    public virtual void SetRendererSortingLayer(int sortingOrder)
    {
        foreach (var item in allRenderer)
        {
            item.sortingOrder = sortingOrder;
        }
    }
}
