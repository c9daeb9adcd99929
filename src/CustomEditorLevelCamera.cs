using System;
using DG.Tweening;
using UnityEngine;
using Utility;

/// <summary>
/// The workshop's camera: it centres on the map being edited and takes the level's pictures, a
/// big one for the detail view and a small one for the level cards.
/// </summary>
public class CustomEditorLevelCamera : SingletonMonoBehaviour<CustomEditorLevelCamera>
{
    public int bigWidth = 640;
    public int bigHeight = 512;
    public int smallWidth = 160;
    public int smallHeight = 128;

    Camera cam
    {
        get
        {
            Camera c = GetComponent<Camera>();
            return c != null ? c : gameObject.AddComponent<Camera>();
        }
    }

    /// <summary>
    /// Puts the camera over the middle of the map, gliding there when isTween is set.
    /// </summary>
    public void Center(bool isTween)
    {
        CustomEditorLevelManager manager = CustomEditorLevelManager.instance;
        Vector3 pos = new Vector3(manager.wide / 2f - 0.5f, manager.high / 2f - 0.5f, transform.position.z);
        if (isTween)
        {
            transform.DOMove(pos, 0.3f);
        }
        else
        {
            transform.position = pos;
        }
    }

    /// <summary>
    /// Renders the map centred into the big and the small picture and hands both on.
    /// </summary>
    public void GetCameraTextrue(Action<Texture2D, Texture2D> callBack)
    {
        Center(false);
        callBack(Render(bigWidth, bigHeight), Render(smallWidth, smallHeight));
    }

    Texture2D Render(int width, int height)
    {
        RenderTexture rt = new RenderTexture(width, height, 24);
        RenderTexture old = RenderTexture.active;
        cam.targetTexture = rt;
        cam.Render();
        RenderTexture.active = rt;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        cam.targetTexture = null;
        RenderTexture.active = old;
        Destroy(rt);
        return tex;
    }
}
