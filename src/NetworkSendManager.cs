/*
 * Every server call goes through the same path. A typed method fills its request, and Send stamps
 * it with player GUID, token and device ID and starts Post on StaticUpdater. Post shows the wait
 * panel, posts the JSON, hides the panel and parses the reply into the response type the caller
 * picked. A reply that carries a token replaces the stored one, so each later request sends the
 * newest token. Callbacks run from the coroutine after the request ends, never before Send
 * returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Proto;
using UnityEngine;
using UnityEngine.Networking;
using Utility;

/// <summary>
/// 网络消息发送。每个请求以JSON发到逻辑服务器 logicServer + "/" + 消息名（MsgCode的名字），
/// 回应按请求对应的类解析后在主线程（协程）交给回调。
/// A request that does not reach the server calls failCallBack where the caller gives one;
/// otherwise the callback gets a Failure response with errorCode ServerBusy.
/// </summary>
public class NetworkSendManager : Singleton<NetworkSendManager>
{
    /// <summary>
    /// 登录时服务器给的token，之后的请求都带上。
    /// </summary>
    private string token;

    /// <summary>
    /// Only resultCode is compared; errorCode plays no part.
    /// </summary>
    public bool CheckResponse(ProtoResponseBasic response)
    {
        return response.resultCode == (int)ResultCode.Succeed;
    }

    #region 玩家

    /// <summary>
    /// A network failure calls failCallBack with no arguments, so the error text is dropped.
    /// </summary>
    public void SendLogin(string syncGameData, Action<ProtoResponseBasic> callBack, Action failCallBack)
    {
        LoginRequest request = new LoginRequest();
        request.syncGameData = syncGameData;
        Send<LoginResponse>(MsgCode.Login.ToString(), request, callBack, error => failCallBack());
    }

    public void SendAlterPlayerName(string playerName, Action<ProtoResponseBasic> callBack)
    {
        AlterPlayerNameRequest request = new AlterPlayerNameRequest();
        request.playerName = playerName;
        Send<AlterPlayerNameResponse>(MsgCode.AlterPlayerName.ToString(), request, callBack);
    }

    public void SendChangePlayerSkin(int skinID, Action<ProtoResponseBasic> callBack)
    {
        ChangePlayerSkinRequest request = new ChangePlayerSkinRequest();
        request.skinID = skinID;
        Send<ChangePlayerSkinResponse>(MsgCode.ChangePlayerSkin.ToString(), request, callBack);
    }

    public void SendShopBuy(List<int> buyIDs, Action<ProtoResponseBasic> callBack)
    {
        ShopBuyRequest request = new ShopBuyRequest();
        request.buyIDs = buyIDs;
        Send<ShopBuyResponse>(MsgCode.ShopBuy.ToString(), request, callBack);
    }

    public void SendAdsReward(string levelID, Action<ProtoResponseBasic> callBack)
    {
        AdsRewardRequest request = new AdsRewardRequest();
        request.levelID = levelID;
        Send<AdsRewardResponse>(MsgCode.AdsReward.ToString(), request, callBack);
    }

    public void SendEverydayReward(Action<ProtoResponseBasic> callBack)
    {
        // Uses a literal message name rather than MsgCode, so the string must match the server's
        // route exactly; SendSocksReward does the same.
        Send<EverydayRewardResponse>("EverydayReward", new EverydayRewardRequest(), callBack);
    }

    public void SendSocksReward(int coni, Action<ProtoResponseBasic> callBack)
    {
        SocksRewardRequest request = new SocksRewardRequest();
        request.coni = coni;
        Send<SocksRewardResponse>("SocksReward", request, callBack);
    }

    #endregion

    #region 故事关卡

    /// <summary>
    /// The request is stored before sending, so it is recorded even if the request then fails.
    /// </summary>
    public void SendStoryLevelEnter(int levelId, Action<ProtoResponseBasic> callBack)
    {
        StoryLevelEnterRequest request = new StoryLevelEnterRequest();
        request.levelId = levelId;
        // The level being played, for the mission events of LevelCtrl.
        Singleton<TalkingDtatTools>.Instance.curStoryLevelEnterRequest = request;
        Send<StoryLevelEnterResponse>(MsgCode.StoryLevelEnter.ToString(), request, callBack);
    }

    /// <summary>
    /// failCallBack is passed on, so a network failure reaches it instead of callBack.
    /// </summary>
    public void SendStoryLevelClearing(int levelID, int useBlockCount, bool isPerfect, Action<ProtoResponseBasic> callBack, Action<string> failCallBack)
    {
        StoryLevelClearingRequest request = new StoryLevelClearingRequest();
        request.levelID = levelID;
        request.useBlockCount = useBlockCount;
        request.isPerfect = isPerfect;
        Send<StoryLevelClearingResponse>(MsgCode.StoryLevelClearing.ToString(), request, callBack, failCallBack);
    }

    public void SendGetArrivedReward(int levelID, Action<ProtoResponseBasic> callBack)
    {
        GetArrivedRewardRequest request = new GetArrivedRewardRequest();
        request.levelID = levelID;
        Send<GetArrivedRewardResponse>(MsgCode.GetArrivedReward.ToString(), request, callBack);
    }

    public void SendStoryLevelHint(int levelID, Action<ProtoResponseBasic> callBack)
    {
        StoryLevelHintRequest request = new StoryLevelHintRequest();
        request.levelID = levelID;
        Send<StoryLevelHintResponse>(MsgCode.StoryLevelHint.ToString(), request, callBack);
    }

    #endregion

    #region 自定义关卡

    public void SendMySpace(Action<ProtoResponseBasic> callBack)
    {
        Send<EMySpaceResponse>(MsgCode.EMySpace.ToString(), new EMySpaceRequest(), callBack);
    }

    /// <summary>
    /// The enums are sent as their int values, e.g. LevelType.Null sends -1, so both sides must
    /// share the numbering.
    /// </summary>
    public void SendInternetLevel(Action<ProtoResponseBasic> callBack, CusLevelSaveInfo.LevelTag levelTag, GlobalConfig.LevelType levelType,
        FindSpaceLevelPanel.LevelCusData cusType, string filtrateName, int currIndex)
    {
        EInternetLevelRequest request = new EInternetLevelRequest();
        request.levelTag = (int)levelTag;
        request.levelType = (int)levelType;
        request.cusType = (int)cusType;
        request.filtrateName = filtrateName;
        request.currIndex = currIndex;
        Send<EInternetLevelResponse>(MsgCode.EInternetLevel.ToString(), request, callBack);
    }

    /// <summary>
    /// levelType 1 为收藏的关卡，其他为最近玩过的关卡；skipIndex 为已有的数量。
    /// </summary>
    public void SendEFindMySpaceMoreLevel(int levelType, int skipIndex, Action<ProtoResponseBasic> callBack)
    {
        EFindMySpaceMoreLevelRequest request = new EFindMySpaceMoreLevelRequest();
        request.levelType = levelType;
        request.skipIndex = skipIndex;
        Send<EFindMySpaceMoreLevelResponse>(MsgCode.EFindMySpaceMoreLevel.ToString(), request, callBack);
    }

    public void SendEPullLevelJson(string levelGUID, Action<ProtoResponseBasic> callBack)
    {
        EPullLevelJsonRequest request = new EPullLevelJsonRequest();
        request.levelGUID = levelGUID;
        Send<EPullLevelJsonResponse>(MsgCode.EPullLevelJson.ToString(), request, callBack);
    }

    /// <summary>
    /// Reads levelInfo.levelData, which must be non-null. levelDataJson is sent as stored, so
    /// SerializeLeveLevelData must run first if levelData was edited.
    /// </summary>
    public void SendSaveLevel(CusLevelSaveInfo levelInfo, Action<ProtoResponseBasic> callBack)
    {
        ESaveLevelRequest request = new ESaveLevelRequest();
        request.levelGUID = levelInfo.levelGUID;
        request.levelDataJson = levelInfo.levelDataJson;
        request.levelName = levelInfo.levelName;
        request.levelType = (int)levelInfo.levelData.LevelType;
        request.bgSkinId = levelInfo.levelData.bgSkinID;
        Send<ESaveLevelResponse>(MsgCode.ESaveLevel.ToString(), request, callBack);
    }

    public void SendAlterLevelName(string levelGUID, string alterName, Action<ProtoResponseBasic> callBack)
    {
        EAlterLevelNameRequest request = new EAlterLevelNameRequest();
        request.levelGUID = levelGUID;
        request.alterName = alterName;
        Send<EAlterLevelNameResponse>(MsgCode.EAlterLevelName.ToString(), request, callBack);
    }

    public void SendDeleteLevel(string levelGUID, Action<ProtoResponseBasic> callBack)
    {
        EDeleteLevelRequest request = new EDeleteLevelRequest();
        request.levelGUID = levelGUID;
        Send<EDeleteLevelResponse>(MsgCode.EDeleteLevel.ToString(), request, callBack);
    }

    /// <summary>
    /// 发布关卡：通关用的方块数为关卡的 GoldNum。
    /// </summary>
    public void SendIssueLevel(CusLevelSaveInfo levelInfo, Action<ProtoResponseBasic> callBack)
    {
        EPublishLevelRequest request = new EPublishLevelRequest();
        request.levelGUID = levelInfo.levelGUID;
        request.passBlockCount = levelInfo.levelData.GoldNum;
        request.levelName = levelInfo.levelName;
        request.levelDataJson = levelInfo.levelDataJson;
        request.levelType = (int)levelInfo.levelData.LevelType;
        request.levelTag = (int)levelInfo.levelTag;
        request.bgSkinId = levelInfo.levelData.bgSkinID;
        request.levelStory = levelInfo.levelStory;
        Send<EPublishLevelResponse>(MsgCode.EPublishLevel.ToString(), request, callBack);
    }

    public void SendChallengeLevel(string levelGUID, Action<ProtoResponseBasic> callBack)
    {
        EChallengeLevelRequest request = new EChallengeLevelRequest();
        request.levelGUID = levelGUID;
        Send<EChallengeLevelResponse>(MsgCode.EChallengeLevel.ToString(), request, callBack);
    }

    public void SendLevelClearing(string levelGUID, bool isPass, int blockCount, Action<ProtoResponseBasic> callBack)
    {
        ELevelClearingRequest request = new ELevelClearingRequest();
        request.levelGUID = levelGUID;
        request.isPass = isPass;
        request.blockCount = blockCount;
        Send<ELevelClearingResponse>(MsgCode.ELevelClearing.ToString(), request, callBack);
    }

    public void SendLevelPraise(string levelGUID, Action<ProtoResponseBasic> callBack)
    {
        ELevelPraiseRequest request = new ELevelPraiseRequest();
        request.levelGUID = levelGUID;
        Send<ELevelPraiseResponse>(MsgCode.ELevelPraise.ToString(), request, callBack);
    }

    /// <summary>
    /// 收藏（isCollect 为 true）或取消收藏。
    /// </summary>
    public void SendEnshrineLevel(string levelGUID, bool isCollect, Action<ProtoResponseBasic> callBack)
    {
        ECollectLevelRequest request = new ECollectLevelRequest();
        request.levelGUID = levelGUID;
        request.isCollect = isCollect;
        Send<ECollectLevelResponse>(MsgCode.ECollectLevel.ToString(), request, callBack);
    }

    #endregion

    #region 进度转移

    public void SendGetPlayerCode(Action<ProtoResponseBasic> callBack)
    {
        Send<PlayerCodeResponse>(MsgCode.PlayerCode.ToString(), new PlayerCodeRequest(), callBack);
    }

    public void SendTransferProgress(int playerCode, Action<ProtoResponseBasic> callBack)
    {
        TransferProgressRequest request = new TransferProgressRequest();
        request.playerCode = playerCode;
        Send<TransferProgressRespons>(MsgCode.TransferProgress.ToString(), request, callBack);
    }

    public void SendTransferProgressWithFB(string fbId, Action<ProtoResponseBasic> callBack)
    {
        TransferProgressWithFBRequest request = new TransferProgressWithFBRequest();
        request.fbId = fbId;
        Send<TransferProgressWithFBRespons>(MsgCode.TransferProgressWithFB.ToString(), request, callBack);
    }

    public void SendBindFacebook(string fbUserId, Action<ProtoResponseBasic> callBack, bool ignoreOtherBind)
    {
        BindFacebookRequest request = new BindFacebookRequest();
        request.fbUserId = fbUserId;
        request.ignoreOtherBind = ignoreOtherBind;
        Send<BindFacebookResponse>(MsgCode.BindFacebook.ToString(), request, callBack);
    }

    #endregion

    private void Send<T>(string msgName, ProtoRequestBasic request, Action<ProtoResponseBasic> callBack, Action<string> failCallBack = null) where T : ProtoResponseBasic, new()
    {
        // Filled at send time, so the request carries the GUID current now, not when the caller
        // built it.
        request.playerGUID = Singleton<PlayerMgr>.Instance.playerGUID;
        // Null until some reply has carried a token.
        request.token = token;
        request.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        // The coroutine belongs to StaticUpdater; disabling or destroying that object stops it,
        // and then no callback fires.
        Singleton<StaticUpdater>.Instance.StartCoroutine(Post<T>(msgName, JsonMapper.ToJson(request), callBack, failCallBack));
    }

    private IEnumerator Post<T>(string msgName, string json, Action<ProtoResponseBasic> callBack, Action<string> failCallBack) where T : ProtoResponseBasic, new()
    {
        // 等待网络时遮挡输入
        NetWorkAwaitPanel awaitPanel = SingletonMonoBehaviour<UIManager>.Instance.netWorkAwaitObj;
        // The panel is null-checked at both ends; without it, requests run without blocking input.
        if (awaitPanel != null)
        {
            awaitPanel.ShowAwait();
        }
        // Enum ToString gives the member name, so base S and MsgCode.Login post to S/Login.
        UnityWebRequest www = new UnityWebRequest(Singleton<GameConfigManager>.Instance.logicServer + "/" + msgName, "POST");
        www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));
        www.downloadHandler = new DownloadHandlerBuffer();
        www.SetRequestHeader("Content-Type", "application/json");
        // Yields until the request finishes, whether it succeeds or not.
        yield return www.Send();
        if (awaitPanel != null)
        {
            // Closed before any result handling, so a throwing callback cannot leave the panel up.
            awaitPanel.CloasAwait();
        }

        // A transport error or any status other than 200 counts as failure, including other 2xx
        // codes such as 204.
        if (www.isError || www.responseCode != (long)System.Net.HttpStatusCode.OK)
        {
            Debug.LogError(msgName + " 请求失败: " + www.error + " " + www.responseCode);
            if (failCallBack != null)
            {
                failCallBack(www.error);
            }
            else
            {
                // The new() constraint lets Post build an empty response of the caller's type, so
                // callBack sees the failure in the same shape as a real reply.
                T failed = new T();
                failed.resultCode = (int)ResultCode.Failure;
                failed.errorCode = (int)ErrorCode.ServerBusy;
                callBack(failed);
            }
            // Stops here so the failed body is never parsed.
            yield break;
        }
        // Malformed text makes JsonMapper throw, which ends the coroutine without a callback,
        // after the panel is already closed.
        T response = JsonMapper.ToObject<T>(www.downloadHandler.text);
        // A reply with an empty token keeps the old one.
        if (!string.IsNullOrEmpty(response.token))
        {
            token = response.token;
        }
        // Server-side failures arrive here as well; callers tell them apart with CheckResponse.
        callBack(response);
    }
}
