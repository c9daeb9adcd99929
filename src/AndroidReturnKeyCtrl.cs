using System.Collections.Generic;
using UnityEngine;
using Utility;

/// <summary>
/// The Android back key (Escape, as Unity maps it): frames push what the key should do, and the
/// key takes the top entry off and runs it. While isPause is set the key does nothing.
/// </summary>
public class AndroidReturnKeyCtrl : Singleton<AndroidReturnKeyCtrl>
{
    public delegate void ReturnKeyEvent();

    public bool isPause;

    private List<ReturnKeyEvent> returnKeyEvents = new List<ReturnKeyEvent>();

    /// <summary>
    /// Starts watching the key, with an empty stack.
    /// </summary>
    public void Init()
    {
        returnKeyEvents.Clear();
        isPause = false;
        Singleton<StaticUpdater>.Instance.AddRenderUpdateCallBack(RenderUpdate);
    }

    /// <summary>
    /// Pushes the entry unless it is in the stack already.
    /// </summary>
    public void UniquePush(ReturnKeyEvent returnKeyEvent)
    {
        if (!returnKeyEvents.Contains(returnKeyEvent))
        {
            returnKeyEvents.Add(returnKeyEvent);
        }
    }

    /// <summary>
    /// Takes the top entry off without running it, for a frame closed by its own button.
    /// </summary>
    public void OnlyPop()
    {
        if (returnKeyEvents.Count > 0)
        {
            returnKeyEvents.RemoveAt(returnKeyEvents.Count - 1);
        }
    }

    public void ClearReturnKeyEvent()
    {
        returnKeyEvents.Clear();
    }

    void RenderUpdate()
    {
        if (isPause || returnKeyEvents.Count == 0 || !Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }
        // Taken off before it runs, so the entry may push the next one.
        ReturnKeyEvent top = returnKeyEvents[returnKeyEvents.Count - 1];
        returnKeyEvents.RemoveAt(returnKeyEvents.Count - 1);
        top();
    }
}
