/*
 * Queues short hint messages and shows them one after another through a pool of reusable widgets.
 * The static ShowBubbilingHint calls open the panel through UIManager, and the open callback
 * formats the text and appends it to showBuffers. RenderUpdate takes one message at a time off the
 * front of that list, with at least 0.2 seconds between messages. ShowBufferMassge gives each
 * message to an idle widget, or creates a new widget under root when every widget is busy.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility;

public class BubblingHintPanel : UIPanelDecorator
{
    public GameObject widger;
    public Transform root;

    /// <summary>
    /// Pool of widgets. A widget is reused when its isUse is false, and widgets are never removed
    /// from the list.
    /// </summary>
    public List<BubblingHintWidget> bullWidgets = new List<BubblingHintWidget>();

    /// <summary>
    /// Works as a FIFO queue: ShowHint adds at the end and RenderUpdate removes index 0.
    /// </summary>
    private List<ShowBuffer> showBuffers = new List<ShowBuffer>();
    private float lasetTime;
    /// <summary>
    /// Seconds since the last message was shown, capped as described in RenderUpdate.
    /// </summary>
    private float currAwateTime;

    private struct ShowBuffer
    {
        public string massge;
    }

    public static void ShowBubbilingHint(int massgeId, params  string[] strs)
    {
        // The hint is queued inside the open callback, so it is only added once UIManager hands
        // back the panel instance.
        SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle("BubblingHintPanel", PanelOpenType.PopUp,false, (upd) =>
        {
            ((BubblingHintPanel)upd).ShowHint(massgeId, strs);
        });
    }

    public static void ShowBubbilingHint(string massge, params string[] strs)
    {
        SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle("BubblingHintPanel", PanelOpenType.PopUp, false, (upd) =>
        {
            ((BubblingHintPanel)upd).ShowHint(massge, strs);
        });
    }

    public void ShowHint(int massgeId, params string[] strs)
    {
        ShowHint(Singleton<RTDataManager>.Instance.GetLanguageTxtById(massgeId), strs);
    }

    protected override void RenderUpdate()
    {
        currAwateTime += Time.deltaTime;
        // While the panel is idle the timer would keep growing, so it is reset to 0.2 once it
        // passes 1 second. After 3 idle seconds the value is 0.2, and a newly queued message shows
        // on the next frame.
        if (currAwateTime > 1.0f)
        {
            currAwateTime = 0.2f;
        }

        if (showBuffers.Count <= 0)
        {
            return;
        }
        else
        {
            if (currAwateTime >= 0.2f)
            {
               ShowBuffer buff = showBuffers[0];
                showBuffers.RemoveAt(0);
                ShowBufferMassge(buff);
                // Resetting to 0 spaces queued messages out: three messages queued together appear
                // at about 0, 0.2 and 0.4 seconds.
                currAwateTime = 0f;
            }
        }
    }
  
    private void ShowBufferMassge(ShowBuffer showBuffer)
    {
        BubblingHintWidget BHWidget = null; 
        // The loop does not break early, so it picks the last idle widget in the list, not the
        // first.
        for(int i=0; i< bullWidgets.Count; i++)
        {
            if (!bullWidgets[i].isUse)
            {
                BHWidget = bullWidgets[i];
            }
        }

        if(BHWidget == null)
        {
            BHWidget =  UtilTools.Instantiate(widger, root, true).GetComponent<BubblingHintWidget>();
            bullWidgets.Add(BHWidget);
        }

        BHWidget.ShowHint(showBuffer.massge);
    }

    public void ShowHint(string massge, params string[] strs)
    {
        ShowBuffer buff = new ShowBuffer();
        // massge is a composite format string filled from strs. Unmatched braces make
        // string.Format throw.
        buff.massge = string.Format(massge, strs);
        showBuffers.Add(buff);
    }
}
