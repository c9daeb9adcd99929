using UnityEngine;

/// <summary>
/// A ghost cube of the hint: where a cube of the solution goes, with its step number.
/// </summary>
public class TipCube : MonoBehaviour
{
    public SpriteRenderer icon;
    /// <summary> The frame around the ghost; start icons of sleep levels have none. </summary>
    public SpriteRenderer helpBianKuang;
    /// <summary> The step numbers 1, 2, ... </summary>
    public Sprite[] indexSprites;
    /// <summary> Marks where a block starts, not where it goes. </summary>
    public bool isObjTip;

    public void SetSpriteIndex(int index)
    {
        if (index < indexSprites.Length)
        {
            icon.sprite = indexSprites[index];
        }
    }

    public void SetColor(Color color)
    {
        icon.color = color;
    }
}
