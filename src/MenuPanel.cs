/*
 * Drives the level editor menu: saving, test runs, the pass run, the help overlay and leaving the
 * editor. Saving, leaving and passing first go through BuySkin. If the brush panel has skins in
 * its cart, the player is asked to buy them; a refusal restores the old skin, and the action goes
 * on either way. SendSaveLevel checks the tile under the player part, captures camera textures,
 * then saves. Online, it saves through the server first and writes locally only on success.
 * Offline, it writes locally and queues a sync behavior. Callers treat a null response as no
 * network.
 */
using UnityEngine;
using Utility;
using System;
using Proto;
using System.Text;
using System.Collections.Generic;

public class MenuPanel : MonoBehaviour
{
    public BrushPanel brushPanel;
    public GameObject menu1;
    public TweenRotation startRunTween;
    public TweenAlpha helpObj;
    private bool isShowhelp = false;
    private EventDelegate hideHelpHandler;

    bool isShowSubMenu = false;
    bool isSaveing = false;
    private bool isBetaRun = false;

    public void OnEnable()
    {
        startRunTween.ResetToBeginning();
    }

    public void PushEitorModeReturnUI()
    {
        // Registers the exit flow with the Android return key controller, so the return key runs
        // UniqueEitorModeReturnUI.
        Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(UniqueEitorModeReturnUI);
    }

    /// <summary>
    /// The exit flow runs after the skin check. A saved level exits at once. Otherwise the player
    /// is asked whether to save. A refusal exits, and so does a null response. Only a successful
    /// response exits after saving. A failed response, or a save stopped by the tile check, keeps
    /// the editor open.
    /// </summary>
    void UniqueEitorModeReturnUI()
    {
        BuySkin(() =>
        {
            if (CustomEditorLevelManager.instance.cusLevelInfo.isSave)
            {
                TuiChuEditor();
            }
            else
            {
                HintPanel.OpenHintPanel(1007025, (bool isOk) => {
                    if (isOk)
                    {
                        SendSaveLevel(response =>
                        {
                            if (response == null)//无网络 直接推出
                            {
                                TuiChuEditor();
                                return;
                            }
                            if (response.resultCode == (int)ResultCode.Succeed)
                            {
                                CustomEditorLevelManager.instance.cusLevelInfo.levelGUID = ((ESaveLevelResponse)response).levelGUID;
                                TuiChuEditor();
                            }
                        });
                    }
                    else
                    {
                        TuiChuEditor();
                    }

                }, 1005013, 1005014);
            }

        });

    }


    /// <summary>
    /// Writes the level data and textures locally and logs the save event. Offline, it also queues
    /// a SaveLeve sync behavior. It then marks the level saved and announces a copy of it.
    /// </summary>
    public void SaveLeve(Texture2D bigTexture, Texture2D smallTexture, CusLevelSaveInfo saveInfo)
    {
        CustomEditorLevelManager.instance.SaveLevelData(saveInfo);

        saveInfo.SetTexture(smallTexture);

        CustomEditorLevelManager.instance.SaveTextrue(bigTexture, smallTexture, () => { });

        Singleton<TalkingDtatTools>.Instance.ESaveLevel();

        if(!Singleton<PlayerMgr>.Instance.isInternet)
        {
            //本地行为同步
            string json = saveInfo.levelDataJson;
            // The level JSON is turned into UTF-8 bytes, gzipped at level 7, then Base64-encoded
            // so the compressed bytes travel as a string.
            byte[] binary = System.Text.Encoding.UTF8.GetBytes(json);
            binary = Singleton<ZipTool>.Instance.GZipData(binary, 7);
            json = System.Convert.ToBase64String(binary);
            // The sync payload order is GUID, encoded data, level name, then level type as an int.
            Singleton<SyncDataManager>.Instance.SendBehavior(SyncData.BehaviorType.SaveLeve, new System.Collections.Generic.List<object>() {
                saveInfo.levelGUID,
                json,
                saveInfo.levelName,
                (int)saveInfo.levelData.LevelType
            });
        }

        isSaveing = false;

        // With isSave true, the exit flow skips the save prompt.
        saveInfo.isSave = true;
        Singleton<EventManager>.Instance.DispatchEvent(EventID.CusLevelCollectAlter, saveInfo.Copy());
    }

    /// <summary>
    /// With a null callback, only the level GUID is updated after a successful save.
    /// </summary>
    public void SaveLevel()
    {
        BuySkin(() =>
        {
            SaveLevelCall(null);
        });
      
    }


    /// <summary>
    /// The callback runs whether the player buys or refuses; after a refusal, RestoreSkin is called
    /// first. With an empty cart, it runs immediately.
    /// </summary>
    void BuySkin(System.Action callBack)
    {
        if (brushPanel.shopping.Count > 0)
        {
            OpenBuySkinHint((bool isOk) =>
            {
                if (isOk )
                {
                    callBack();
                }
                else
                {
                    brushPanel.RestoreSkin();
                    callBack();
                }
            });
        }
        else
        {
            callBack();
        }
    }


    /// <summary>
    /// If the player agrees but the cart is not fully bought (isAll false), the prompt opens again.
    /// This repeats until everything is bought or the player refuses.
    /// </summary>
    void OpenBuySkinHint(System.Action<bool> callBack)
    {
        HintPanel.OpenHintPanel(1007083, (bool isOk) => {
            if (isOk)
            {
                ShoppingCartPanel.OpenShoppingCart(brushPanel.shopping, (panel) => { },
                    (isAll)=> 
                    {
                        if (!isAll)
                        {
                            OpenBuySkinHint(callBack);
                        }
                        else
                        {
                            callBack(true);
                        }
                    });
            }
            else
            {
                callBack(false);
            }

        }, 1005013, 1005014);
    }


    /// <summary>
    /// The callback runs only for a non-null successful response. Offline the response is always
    /// null, so the callback never runs there.
    /// </summary>
    void SaveLevelCall(System.Action callBack)
    {
        SendSaveLevel(response =>
        {
            if (response != null && response.resultCode == (int)ResultCode.Succeed)
            {
                CustomEditorLevelManager.instance.cusLevelInfo.levelGUID = ((ESaveLevelResponse)response).levelGUID;
                if (callBack != null)
                    callBack();
            }
        });
    }



    //检查下方是否连接 保存
    void SendSaveLevel(System.Action<ProtoResponseBasic> callBack)
    {
        // The part with GUID 1 must have a part directly below it that is not a coin, gate, player
        // or visible wall. For example, a part at (3,5) checks (3,4). On failure, a hint is shown
        // and callBack is never called.
        Vector2 pos = CustomEditorLevelManager.instance.partCtl.GetPartObjForGUID(1).pos;
        PartObj partObj = CustomEditorLevelManager.instance.partCtl.GetPartObj(pos + Vector2.down);
        if (partObj == null || partObj.configurable.baseData.unit == MapUnit.Coin || partObj.configurable.baseData.unit == MapUnit.Gate
            || partObj.configurable.baseData.unit == MapUnit.Player || partObj.configurable.baseData.unit == MapUnit.WallVisible)
        {
            BubblingHintPanel.ShowBubbilingHint(1007046);
            return;
        }

        // Texture capture is asynchronous, so all saving happens inside this callback.
        CustomEditorLevelCamera.Instance.GetCameraTextrue((bigTexture, smallTexture) =>
        {
            CusLevelSaveInfo levelSaveInfo = CustomEditorLevelManager.instance.GetEditorLevelData();
            // Online, local data is only written after the server accepts the save; callBack
            // gets the raw response either way.
            if (Singleton<PlayerMgr>.Instance.isInternet)
            {
                levelSaveInfo.SerializeLeveLevelData();


                string name = levelSaveInfo.levelName;
                // A non-empty name input replaces the name on both the sent data and, after
                // success, the editor's level info.
                if (CustomEditorLevelManager.instance.editorLevelUI.editorLevelPanel.inputName != string.Empty)
                {
                    name = CustomEditorLevelManager.instance.editorLevelUI.editorLevelPanel.inputName;
                    levelSaveInfo.levelName = name;
                }
                Singleton<NetworkSendManager>.Instance.SendSaveLevel(levelSaveInfo, (response) =>
                {
                    // A failed response leaves local data untouched. The callback still receives
                    // the response.
                    if (response.resultCode == (int)ResultCode.Succeed)
                    {
                        CustomEditorLevelManager.instance.cusLevelInfo.levelGUID = ((ESaveLevelResponse)response).levelGUID;
                        CustomEditorLevelManager.instance.cusLevelInfo.levelData = levelSaveInfo.levelData;
                        CustomEditorLevelManager.instance.cusLevelInfo.levelName = name;
                        Debug.Log(name);
                        // The editor's cusLevelInfo, now holding the new GUID, data and name, is
                        // what gets stored locally, not levelSaveInfo.
                        SaveLeve(bigTexture, smallTexture, CustomEditorLevelManager.instance.cusLevelInfo);
                    }
                    callBack(response);
                });

            }
            else
            {
                levelSaveInfo.SerializeLeveLevelData();
                CustomEditorLevelManager.instance.cusLevelInfo.levelData = levelSaveInfo.levelData;
                // As online, an empty input box keeps the current level name.
                if (CustomEditorLevelManager.instance.editorLevelUI.editorLevelPanel.inputName != string.Empty)
                    CustomEditorLevelManager.instance.cusLevelInfo.levelName = CustomEditorLevelManager.instance.editorLevelUI.editorLevelPanel.inputName;
                SaveLeve(bigTexture, smallTexture, CustomEditorLevelManager.instance.cusLevelInfo);
                // A null response tells callers the save was local only.
                callBack(null);
            }

         

        });
    }

    public void TuiChu()
    {
        // The registered return-key entry is popped first; then the same exit flow as the return
        // key runs.
        Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop();
        UniqueEitorModeReturnUI();
    }

    //退出
    void TuiChuEditor()
    {
        //埋点
        long time = Singleton<SystemTime>.Instance.systemCurrTime;
        // Reports the time spent in the editor, measured from the manager's startTime.
        Singleton<TalkingDtatTools>.Instance.EStatyTime(time - CustomEditorLevelManager.instance.startTime);

        SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<EditorLevelPanel>(true).ShowEditorMainInter();
        CustomEditorLevelManager.instance.AlaterMode(CustomEditorLevelManager.ModeType.Idle);
    }

    /// <summary>
    /// Uses the same tile check as saving, but returns quietly if the GUID 1 part does not exist.
    /// </summary>
    public void BetaRun()
    {
        PartObj partObj = CustomEditorLevelManager.instance.partCtl.GetPartObjForGUID(1);
        if (partObj == null)
        {
            return;
        }
        Vector2 pos = partObj.pos;
        PartObj otherPart = CustomEditorLevelManager.instance.partCtl.GetPartObj(pos + Vector2.down);
        if (otherPart == null || otherPart.configurable.baseData.unit == MapUnit.Coin || otherPart.configurable.baseData.unit == MapUnit.Gate
            || otherPart.configurable.baseData.unit == MapUnit.Player || otherPart.configurable.baseData.unit == MapUnit.WallVisible)
        {
            BubblingHintPanel.ShowBubbilingHint(1007046);
            return;
        }

        // UI camera events stay closed while the start tween plays and reopen once test mode has
        // started.
        SingletonMonoBehaviour<UIManager>.Instance.CloseUICamareEvent();
        startRunTween.PlayForward();
        startRunTween.AddOnFinished(() => {

            CustomEditorLevelManager.instance.AlaterRunType(CustomEditorLevelManager.RunLevelType.Test, null);
            SingletonMonoBehaviour<UIManager>.Instance.OpenUICamareEvent();
        }).oneShot = true;
    }

    public void LoadLevel()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<EditorLevelPanel>(true).editorLevelPanel.loadLevelPanel.ShowLevelLoad(null);
    }

    public void Help()
    {
        // Each call flips the help overlay between shown and hidden.
        isShowhelp =! isShowhelp;
        if (isShowhelp)
        {
            // Showing removes any pending hide handler. Otherwise a reverse tween that finishes
            // later would deactivate the overlay while it is shown.
            helpObj.RemoveOnFinished(hideHelpHandler);
            helpObj.gameObject.SetActive(isShowhelp);
            helpObj.PlayForward();
        }
        else
        {
            helpObj.PlayReverse();
            // The hide handler removes itself, so it runs for one reverse only.
            hideHelpHandler = helpObj.AddOnFinished(()=> {
                helpObj.RemoveOnFinished(hideHelpHandler);
                helpObj.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// A pass run needs a network connection and goes through the skin check and the tile check. An
    /// unsaved level is saved first, and the run starts only if that save succeeds.
    /// </summary>
    public void PassLevel()
    {
        if(!Singleton<PlayerMgr>.Instance.isInternet)
        {
            BubblingHintPanel.ShowBubbilingHint(1007069);
            return;
        }



        BuySkin(() =>
        {
            Vector2 pos = CustomEditorLevelManager.instance.partCtl.GetPartObjForGUID(1).pos;
            PartObj partObj = CustomEditorLevelManager.instance.partCtl.GetPartObj(pos + Vector2.down);
            if (partObj == null || partObj.configurable.baseData.unit == MapUnit.Coin || partObj.configurable.baseData.unit == MapUnit.Gate
                || partObj.configurable.baseData.unit == MapUnit.Player || partObj.configurable.baseData.unit == MapUnit.WallVisible)
            {
                BubblingHintPanel.ShowBubbilingHint(1007046);
                return;
            }

            CusLevelSaveInfo levelInfo = CustomEditorLevelManager.instance.GetEditorLevelData();
            if (!levelInfo.isSave)
            {
                SaveLevelCall(() => {

                    // The data is read again after saving so that it carries the GUID set by the
                    // server.
                    levelInfo = CustomEditorLevelManager.instance.GetEditorLevelData();
                    CustomEditorLevelManager.instance.AlaterRunType(CustomEditorLevelManager.RunLevelType.EditorPass, levelInfo);
                });
            }
            else
            {
                CustomEditorLevelManager.instance.AlaterRunType(CustomEditorLevelManager.RunLevelType.EditorPass, levelInfo);
            }

        });

      
    }


}
