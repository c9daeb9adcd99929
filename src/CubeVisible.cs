using UnityEngine;

/// <summary>
/// A cube of light levels that is there only while a lit light block reaches it: asleep it is
/// faint and lets the player and the casts through.
/// </summary>
public class CubeVisible : Cube
{
    public bool isWake;

    protected override void Start()
    {
        base.Start();
        SetItemWake(isWake);
    }

    public void SetItemWake(bool iswake)
    {
        isWake = iswake;
        GetComponent<Collider2D>().enabled = iswake;
        SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < srs.Length; i++)
        {
            Color c = srs[i].color;
            c.a = iswake ? 1f : 0.4f;
            srs[i].color = c;
        }
    }

    public void ResetInfo()
    {
        SetItemWake(false);
    }
}
