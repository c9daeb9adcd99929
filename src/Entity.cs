using UnityEngine;

/// <summary>
/// A component with the steps of its life: PreInit when it wakes, Init before its first frame,
/// RenderUpdate every frame, OnDestruct when it is destroyed.
/// </summary>
public class Entity : MonoBehaviour
{
    protected virtual void Awake()
    {
        PreInit();
    }

    protected virtual void Start()
    {
        Init();
    }

    protected virtual void Update()
    {
        RenderUpdate();
    }

    protected virtual void OnDestroy()
    {
        OnDestruct();
    }

    protected virtual void PreInit()
    {
    }

    protected virtual void Init()
    {
    }

    protected virtual void RenderUpdate()
    {
    }

    protected virtual void OnDestruct()
    {
    }
}
