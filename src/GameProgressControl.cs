/*
 * Restores a player's saved progress onto this device, either from a transfer code or through a
 * Facebook login, and binds the current account to Facebook. Each Facebook entry point stores the
 * caller's callback in progressHandleAction and the follow-up step in fbLogin, then starts the SDK
 * login. The SDK calls FBLoginResult, which records the user ID and runs that step. A successful
 * transfer overwrites player, save, stamina, gold and passed-level state from the server's
 * PlayerData, saves it, and then starts a re-login with the new GUID. The shared fields are
 * overwritten by every call, so a request started before an earlier one finishes replaces its
 * callback.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Proto;
using UnityEngine;
using Utility;

public class GameProgressControl : Singleton<GameProgressControl>
{
    /// <summary>
    /// Outcome handed to callbacks. UnHandle is the starting value and is reported unchanged when
    /// no branch sets another, as in CallBackTransferWithFB for a Failure response whose error is
    /// not FacebookUnBind.
    /// </summary>
    public enum HandleResult
    {
        UnHandle = 0,
        Succeed,
        Failure
    }

    /// <summary>
    /// Set by ForceBindFacebook and passed to SendBindFacebook once the Facebook login succeeds.
    /// </summary>
    private bool ignoreOtherBind;
    /// <summary>
    /// Callback for the Facebook flows; Cancelled, CallBackBind and CallBackTransferWithFB all
    /// invoke it, so it must be set before login starts.
    /// </summary>
    private System.Action<HandleResult> progressHandleAction;

    /// <summary>
    /// Step that FBLoginResult runs after the SDK login; the public entry point picks either the
    /// bind step or the transfer step.
    /// </summary>
    private System.Action<bool, System.Action<HandleResult>> fbLogin;
    /// <summary>
    /// The caller's action is invoked at the end of the response handler with Succeed or Failure;
    /// on Failure no local state is touched.
    /// </summary>
    public void TransferProgressWithCode(System.Action<HandleResult> action, int code)
    {
        HandleResult result = HandleResult.UnHandle;

        Singleton<NetworkSendManager>.Instance.SendTransferProgress(code, (ProtoResponseBasic response) =>
        {
            if (response.resultCode == (int)ResultCode.Succeed)
            {
                result = HandleResult.Succeed;

                // The cast relies on a successful reply to this request being a
                // TransferProgressRespons.
                TransferProgressRespons resp = (TransferProgressRespons)response;
                List<ELevelData> levelData = resp.levelData;
                Singleton<PlayerMgr>.Instance.playerGUID = resp.newGuid;

                GameSaveManager.Instance.localSettingData.playerGUID = resp.newGuid;
                GameSaveManager.Instance.SaveSetting();

                // gameData fields are written below, so a missing gameData is loaded first.
                if (GameSaveManager.Instance.gameData == null)
                {
                    GameSaveManager.Instance.Read();
                }

                // Both managers are disposed before their fields are refilled from playerData
                // below, so nothing from the previous account is mixed in.
                Singleton<PlayerMgr>.Instance.Dispose();
                Singleton<CusLevelMgr>.Instance.Dispose();

                Singleton<SystemTime>.Instance.OpenTime();
                // The setting's playerGUID, saved as newGuid above, is overwritten here with
                // resp.playerGUID and saved again, while PlayerMgr keeps newGuid.
                GameSaveManager.Instance.localSettingData.playerGUID = resp.playerGUID;
                GameSaveManager.Instance.SaveSetting();
                Singleton<SyncDataManager>.Instance.CloseAllData();

                PlayerData playerData = resp.playerData;
                Singleton<PlayerMgr>.Instance.fbUserId = playerData.fbId;
                // The server value is divided by 1000 before it is stored; for example, 1500000
                // becomes 1500.
                Singleton<SystemTime>.Instance.systemCurrTime = playerData.systemCurrTime / 1000;
                Singleton<PlayerMgr>.Instance.myCollectLevel = playerData.myCollectLevel;
                Singleton<PlayerMgr>.Instance.playerName = playerData.playerName;
                Singleton<PlayerMgr>.Instance.myLikeLevel = playerData.myLikeLevel;
                for (int i = 0; i < playerData.ownSkin.Count; i++)
                {
                    Singleton<PlayerMgr>.Instance.playerItemMar.AddSkin(playerData.ownSkin[i]);
                }
                Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin = Singleton<ConfigDataManager>.Instance.GetConfigData<Excel2Json.LevelSkinConfig>(playerData.playerSkinId);
                GameSaveManager.Instance.gameData.hintCount = playerData.hintCount;
                GameSaveManager.Instance.gameData.noAD = playerData.isAdsRemove;
                GameSaveManager.Instance.gameData.ShopCoolingTimeList = playerData.shopCoolingTime;
                // Cleared before the refill so that only the server's passed story levels remain.
                Singleton<RTDataManager>.Instance.UD_Level.Clear();
                foreach (var item in playerData.passStoryLevel)
                {
                    ULevel passedLevelInfo = new ULevel();
                    passedLevelInfo.id = item.levelID;
                    // levelState is shifted down by one to index the trophy enum: levelState 1
                    // maps to enum value 0, and 3 maps to 2.
                    passedLevelInfo.curTrophy = (GlobalConfig.TrophyType)(item.levelState - 1);
                    passedLevelInfo.useBlock = item.passGrade;
                    passedLevelInfo.isGetArrivedReward = item.isGetArrivedReward;
                    Singleton<RTDataManager>.Instance.UD_Level.Add(passedLevelInfo.id, passedLevelInfo);
                }
                // Appended to the existing list; it is not cleared here.
                Singleton<PlayerMgr>.Instance.recentlyLevelInfo.AddRange(playerData.recentlyLevel);
                // A positive infinite-stamina time takes precedence and is scaled by 1000.0f, so
                // 90000 becomes 90.0. Otherwise normal stamina is restored from vit and
                // lastStaminaTime.
                if (playerData.infiniteVitSurplusTime > 0)
                {
                    Singleton<PlayerMgr>.Instance.StaminaMgr.StaminaNoConfine(playerData.infiniteVitSurplusTime / 1000.0f);
                }
                else
                {
                    Singleton<PlayerMgr>.Instance.StaminaMgr.StartSet(playerData.vit, playerData.lastStaminaTime);
                }
                Singleton<PlayerMgr>.Instance.GoldMgr.SetGold(playerData.coins);

                // Saved only after all gameData fields above are set.
                GameSaveManager.Instance.SaveGameData();

                CusLevelSaveDataInfo cusLevelInfo = new CusLevelSaveDataInfo();
                for (int i = 0; i < levelData.Count; i++)
                {
                    cusLevelInfo.AddDataInfo(levelData[i].levelGUID, levelData[i].levelDataJson);
                }

                // Runs last, after the new state is saved, because it announces and starts the
                // re-login.
                ReLoginLogic(resp.newGuid);
            }
            else
            {
                result = HandleResult.Failure;
            }

            action(result);
        });
    }

    public void TransferProgressWithFB(System.Action<HandleResult> action)
    {
        progressHandleAction = action;
        fbLogin = CallBackFBLogin4Transfer;
        // Requests the same three read permissions as ForceBindFacebook.
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");
        permissions.Add("user_friends");
        FB.LogInWithReadPermissions(permissions, FBLoginResult);
    }

    /// <summary>
    /// Starts a Facebook login and, on success, asks the server to bind the login's user ID to the
    /// current player. ignoreOtherBind is forwarded to that request.
    /// </summary>
    public void ForceBindFacebook(System.Action<HandleResult> action, bool ignoreOtherBind = false)
    {
        progressHandleAction = action;
        this.ignoreOtherBind = ignoreOtherBind;
        fbLogin = CallBackFBLogin4Bind;
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");
        permissions.Add("user_friends");
        FB.LogInWithReadPermissions(permissions, FBLoginResult);
    }

    /// <summary>
    /// Sends the bind with the fbUserId that FBLoginResult just stored. A failed login reports
    /// Failure through Cancelled.
    /// </summary>
    private void CallBackFBLogin4Bind(bool isFBLogin, System.Action<HandleResult> action = null)
    {
        if (isFBLogin)
        {
            Singleton<NetworkSendManager>.Instance.SendBindFacebook(Singleton<PlayerMgr>.Instance.fbUserId, CallBackBind, ignoreOtherBind);
        }
        else
        {
            Cancelled();
        }
    }

    /// <summary>
    /// A non-null action replaces the stored callback, so this step can also be called directly
    /// after a login made elsewhere. FBLoginResult passes null, which keeps the callback that the
    /// entry point stored.
    /// </summary>
    public void CallBackFBLogin4Transfer(bool isLogin, System.Action<HandleResult> action = null)
    {
        if (isLogin)
        {
            if (action != null)
            {
                progressHandleAction = action;
            }

            Singleton<NetworkSendManager>.Instance.SendTransferProgressWithFB(Singleton<PlayerMgr>.Instance.fbUserId, CallBackTransferWithFB);
        }
        else
        {
            Cancelled();
        }
    }

    /// <summary>
    /// Shows a hint and reports Failure. This relies on progressHandleAction having been set by one
    /// of the Facebook entry points.
    /// </summary>
    private void Cancelled()
    {
        BubblingHintPanel.ShowBubbilingHint(1007142);
        progressHandleAction(HandleResult.Failure);
    }


    /// <summary>
    /// The event is dispatched before ReLogin so listeners react before the reconnect begins.
    /// </summary>
    void ReLoginLogic(string newGuid)
    {
        //通知游戏暂时屏蔽一切本地操作操作
        Singleton<EventManager>.Instance.DispatchEvent(EventID.Ready2ReLogin, null);
        //执行重连逻辑
        SingletonMonoBehaviour<GameMgr>.Instance.ReLogin(newGuid);
    }

    /// <summary>
    /// Cancellation, an SDK error or no active login counts as failure. On success the token's
    /// UserId is stored in PlayerMgr before fbLogin(true) runs, because the bind and transfer
    /// requests read it from there.
    /// </summary>
    private void FBLoginResult(ILoginResult result)
    {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn)
        {
            fbLogin(false, null);
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                Singleton<PlayerMgr>.Instance.fbUserId = AccessToken.CurrentAccessToken.UserId;
                fbLogin(true, null);
            }
        }        
    }

    /// <summary>
    /// Maps the response to Succeed or Failure. AlreadyBindOtherAccount also opens the
    /// bindNewOrLoadOld UI in the settings frame before the callback runs.
    /// </summary>
    private void CallBackBind(ProtoResponseBasic response)
    {
        HandleResult result = HandleResult.UnHandle;

        if (response.resultCode == (int)ResultCode.Succeed)
        {
            result = HandleResult.Succeed;
        }
        else
        {
            result = HandleResult.Failure;

            if (response.errorCode == (int)ErrorCode.AlreadyBindOtherAccount)
            {
                UDPMain panel = SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<UDPMain>();
                panel.settingFrame.bindNewOrLoadOld.OpenUI();
            }
        }

        progressHandleAction(result);
    }

    /// <summary>
    /// Restores the same state as TransferProgressWithCode, but first shows a success hint and sets
    /// PlayerMgr.playerGUID only after SaveGameData.
    /// </summary>
    private void CallBackTransferWithFB(ProtoResponseBasic response)
    {
        HandleResult result = HandleResult.UnHandle;
        if (response.resultCode == (int)ResultCode.Succeed)
        {
            BubblingHintPanel.ShowBubbilingHint(1007141);
            result = HandleResult.Succeed;
            TransferProgressWithFBRespons resp = (TransferProgressWithFBRespons)response;

            GameSaveManager.Instance.localSettingData.playerGUID = resp.newGuid;
            GameSaveManager.Instance.SaveSetting();

            Singleton<PlayerMgr>.Instance.Dispose();
            Singleton<CusLevelMgr>.Instance.Dispose();

            if (GameSaveManager.Instance.gameData == null)
            {
                GameSaveManager.Instance.Read();
            }

            Singleton<SystemTime>.Instance.OpenTime();
            GameSaveManager.Instance.localSettingData.playerGUID = resp.playerGUID;
            GameSaveManager.Instance.SaveSetting();

            PlayerData playerData = resp.playerData;
            Singleton<PlayerMgr>.Instance.fbUserId = playerData.fbId;

            Singleton<SyncDataManager>.Instance.CloseAllData();

            Singleton<SystemTime>.Instance.systemCurrTime = playerData.systemCurrTime / 1000;
            Singleton<PlayerMgr>.Instance.myCollectLevel = playerData.myCollectLevel;
            Singleton<PlayerMgr>.Instance.playerName = playerData.playerName;
            Singleton<PlayerMgr>.Instance.myLikeLevel = playerData.myLikeLevel;
            for (int i = 0; i < playerData.ownSkin.Count; i++)
            {
                Singleton<PlayerMgr>.Instance.playerItemMar.AddSkin(playerData.ownSkin[i]);
            }
            Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin = Singleton<ConfigDataManager>.Instance.GetConfigData<Excel2Json.LevelSkinConfig>(playerData.playerSkinId);
            GameSaveManager.Instance.gameData.hintCount = playerData.hintCount;
            GameSaveManager.Instance.gameData.noAD = playerData.isAdsRemove;
            GameSaveManager.Instance.gameData.ShopCoolingTimeList = playerData.shopCoolingTime;
            Singleton<RTDataManager>.Instance.UD_Level.Clear();
            foreach (var item in playerData.passStoryLevel)
            {
                ULevel passedLevelInfo = new ULevel();
                passedLevelInfo.id = item.levelID;
                passedLevelInfo.curTrophy = (GlobalConfig.TrophyType)(item.levelState - 1);
                passedLevelInfo.useBlock = item.passGrade;
                passedLevelInfo.isGetArrivedReward = item.isGetArrivedReward;
                Singleton<RTDataManager>.Instance.UD_Level.Add(passedLevelInfo.id, passedLevelInfo);
            }

            Singleton<PlayerMgr>.Instance.recentlyLevelInfo.AddRange(playerData.recentlyLevel);
            if (playerData.infiniteVitSurplusTime > 0)
            {
                Singleton<PlayerMgr>.Instance.StaminaMgr.StaminaNoConfine(playerData.infiniteVitSurplusTime / 1000.0f);
            }
            else
            {
                Singleton<PlayerMgr>.Instance.StaminaMgr.StartSet(playerData.vit, playerData.lastStaminaTime);
            }
            Singleton<PlayerMgr>.Instance.GoldMgr.SetGold(playerData.coins);

            GameSaveManager.Instance.SaveGameData();

            List<ELevelData> levelData = resp.levelData;
            Singleton<PlayerMgr>.Instance.playerGUID = resp.newGuid;

            CusLevelSaveDataInfo cusLevelInfo = new CusLevelSaveDataInfo();
            for (int i = 0; i < levelData.Count; i++)
            {
                cusLevelInfo.AddDataInfo(levelData[i].levelGUID, levelData[i].levelDataJson);
            }

            ReLoginLogic(resp.newGuid);
        }
        else if (response.resultCode == (int)ResultCode.Failure)
        {
            if (response.errorCode == (int)ErrorCode.FacebookUnBind)
            {
                result = HandleResult.Failure;
                BubblingHintPanel.ShowBubbilingHint(3001032);
            }
            else
            {
                BubblingHintPanel.ShowBubbilingHint(1007142);
            }
        }

        // Reached for every response, so the callback fires once per transfer reply.
        progressHandleAction(result);
    }
}
