using UnityEngine;

/// <summary>
/// Keeps a swapped sprite at the size it was laid out for: the object is scaled so that the
/// sprite's bounds come to size (world units).
/// </summary>
public class CorrectSpriteSize : MonoBehaviour
{
    public Vector2 size = Vector2.one;

    public void ExuteCorrect()
    {
        Vector3 spriteSize = GetComponent<SpriteRenderer>().sprite.bounds.size;
        // A blank sprite has no size to fit.
        if (spriteSize.x <= 0 || spriteSize.y <= 0)
        {
            return;
        }
        transform.localScale = new Vector3(size.x / spriteSize.x, size.y / spriteSize.y, transform.localScale.z);
    }
}
