using UnityEngine;

/// <summary>
/// Clips the particles of an effect shown in the UI to the area of an NGUI panel, as
/// RenderClipper does for models.
/// </summary>
public class ParticleSystemClipper : MonoBehaviour
{
    public UIPanel m_targetPanel;

    public void Refresh()
    {
        RenderClipper.Clip(m_targetPanel, transform);
    }
}
