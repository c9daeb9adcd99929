using UnityEngine;

/// <summary>
/// Clips the renderers of a 3D model shown in the UI to the area of an NGUI panel: the panel's
/// world corners go to each material as its clip rectangle (x, y of the lower left, x, y of the
/// upper right).
/// </summary>
public class RenderClipper : MonoBehaviour
{
    public UIPanel targetPanel;

    public void Refresh()
    {
        Clip(targetPanel, transform);
    }

    public static void Clip(UIPanel panel, Transform root)
    {
        if (panel == null)
        {
            return;
        }
        Vector3[] corners = panel.worldCorners;
        Vector4 clipRect = new Vector4(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
        Renderer[] renders = root.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].material.SetVector("_ClipRect", clipRect);
        }
    }
}
