using UnityEngine;

/// <summary>
/// Draws the 3D models put under this object above the UI widgets around them: their materials
/// get renderQueue.
/// </summary>
public class RenderDepthSetting : MonoBehaviour
{
    public int renderQueue = 3100;

    public void SetQue()
    {
        Renderer[] renders = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].material.renderQueue = renderQueue;
        }
    }
}
