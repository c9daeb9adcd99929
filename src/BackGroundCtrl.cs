using UnityEngine;

/// <summary>
/// Holds the background of a level or of the editor: a new one takes the place of the old.
/// </summary>
public class BackGroundCtrl : MonoBehaviour
{
    GameObject current;

    public void SetBackGround(GameObject go)
    {
        if (current != null && current != go)
        {
            Destroy(current);
        }
        current = go;
        if (go == null)
        {
            return;
        }
        go.transform.SetParent(transform, false);
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
    }
}
