using UnityEngine;
using Utility;

/// <summary>
/// A UITexture set by name like a sprite: spriteName loads the texture "name.png" from the
/// bundles.
/// </summary>
public class MyUITexture : UITexture
{
    private string m_spriteName;

    public string spriteName
    {
        get { return m_spriteName; }
        set
        {
            m_spriteName = value;
            SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(value + ".png", (obj, userData) =>
            {
                // A name set while this one loaded wins; a destroyed widget is left alone.
                if (this == null || m_spriteName != value)
                {
                    return;
                }
                mainTexture = (Texture)obj;
            }, null);
        }
    }
}
