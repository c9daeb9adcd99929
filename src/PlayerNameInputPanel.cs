/*
 * Pops up a name-entry panel and, on submit, stores the typed name in PlayerMgr, then closes the
 * panel with a tween and hands the name to an optional callback. Online, the name is stored only
 * after the server confirms it; offline, it is stored at once. The callback lives in a static
 * field, so the overload that takes one first calls the plain opener, which clears it, and only
 * then sets it.
 */
using Proto;
using SyncData;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utility;

public class PlayerNameInputPanel : UIPanelDecorator {

    public UIInput nameInput;
    public Transform tweenObj;
    /// <summary>
    /// Shared by every instance; only the callback set by the most recent open is invoked, and a
    /// later plain open resets it to null.
    /// </summary>
    static Action<string> callBack;
    //打开主面板
    public static void OpenPlayerNameInputPanel()
    {
        callBack = null;
        SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle("PlayerNameInputPanel", PanelOpenType.PopUp);
    }

    public static void OpenPlayerNameInputPanel(Action<string> callBack)
    {
        OpenPlayerNameInputPanel();
        // Must come after the plain opener, which nulls this field; in the other order the
        // callback would be lost.
        PlayerNameInputPanel.callBack = callBack;
    }

    protected override void OnOpen()
    {
		Singleton<TweenerTools>.Instance.OpenTween (()=>{},tweenObj,true);
    }

    private void ClosePanel()
    {
		Singleton<TweenerTools>.Instance.CloseTween (()=>{
            SingletonMonoBehaviour<UIManager>.Instance.HidePanel(this, PanelHideType.DelayDestroy);
		},tweenObj);
    }

    public void SubmitInput()
    {
        // An empty value shows a hint by id and keeps the panel open without sending anything.
        if (nameInput.value == string.Empty)
        {
            BubblingHintPanel.ShowBubbilingHint(1007077);
            return;
        }
        string playerName = nameInput.value;
        if (Singleton<PlayerMgr>.Instance.isInternet)
        {
            // The name is applied locally only when the server answers Succeed; any other result
            // leaves the panel open and nothing changed.
            Singleton<NetworkSendManager>.Instance.SendAlterPlayerName(playerName, (proto) => {
                if (proto.resultCode == (int)ResultCode.Succeed)
                {
                    Singleton<PlayerMgr>.Instance.playerName = playerName;
                    ClosePanel();
                    if (callBack != null)
                        callBack(playerName);
                }
                else
                {
                }
            });
        }
        else
        {
            Singleton<PlayerMgr>.Instance.playerName = playerName;
            ClosePanel();
            // Offline, the change is also handed to SyncDataManager as an AlterName behaviour
            // carrying the new name.
            Singleton<SyncDataManager>.Instance.SendBehavior(BehaviorType.AlterName, new List<object>() { playerName });
            if (callBack != null)
                callBack(playerName);
        }
    }

}
