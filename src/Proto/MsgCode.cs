namespace Proto
{

    /// <summary>
    ///消息码。 
    /// </summary>
    public enum MsgCode
    {
        /// <summary>
        ///“登陆”消息码。 
        /// </summary>
        Login,

        /// <summary>
        ///“拉取自定义关卡”消息码。 
        /// </summary>
        EMySpace,

        /// <summary>
        ///“拉取精选关卡”消息码。 
        /// </summary>
        EInternetLevel,

        /// <summary>
        ///“修改关卡名”消息码。 
        /// </summary>
        EAlterLevelName,

        /// <summary>
        ///“删除自定义关卡”消息码。 
        /// </summary>
        EDeleteLevel,

        /// <summary>
        ///“保存自定义关卡”消息码。 
        /// </summary>
        ESaveLevel,

        /// <summary>
        ///“关卡点赞”消息码。 
        /// </summary>
        ELevelPraise,

        /// <summary>
        ///“挑战关卡”消息码。 
        /// </summary>
        EChallengeLevel,

        /// <summary>
        ///“关卡通关”消息码。 
        /// </summary>
        ELevelClearing,

        /// <summary>
        ///“收藏精选关卡”消息码。 
        /// </summary>
        ECollectLevel,

        /// <summary>
        ///“闯关成功”消息码。 
        /// </summary>
        EPasslevel,

        /// <summary>
        ///“发布关卡”消息码。 
        /// </summary>
        EPublishLevel,

        /// <summary>
        ///“搜寻关卡”消息码。 
        /// </summary>
        ESearchLevel,

        /// <summary>
        ///“拉取其他人自定义关卡json”消息码。 
        /// </summary>
        EPullLevelJson,

        /// <summary>
        ///“发现更多关于我的自定义关卡”消息码。 
        /// </summary>
        EFindMySpaceMoreLevel,

        /// <summary>
        ///“修改玩家昵称”消息码。 
        /// </summary>
        AlterPlayerName,

        /// <summary>
        ///“故事关卡进入”消息码。 
        /// </summary>
        StoryLevelEnter,

        /// <summary>
        ///“故事关卡通关”消息码。 
        /// </summary>
        StoryLevelClearing,

        /// <summary>
        ///“故事关卡游戏提示”消息
        /// </summary>
        StoryLevelHint,

        /// <summary>
        ///“商城购买”消息码。 
        /// </summary>
        ShopBuy,

        /// <summary>
        ///“触发奖励”消息码。 
        /// </summary>
        MoreRewards,

        /// <summary>
        ///“一次性领取”消息码。 
        /// </summary>
        GetArrivedReward,

        /// <summary>
        ///“修改皮肤”消息码。 
        /// </summary>
        ChangePlayerSkin,

        /// <summary>
        ///“创建支付订单”消息码。 
        /// </summary>
        PlayOrderCreate,

        /// <summary>
        ///“货币结算”消息码。 
        /// </summary>
        OrderSettlement,

        /// <summary>
        ///“绑定Facebook信息”消息码。 
        /// </summary>
        BindFacebook,

        /// <summary>
        ///“绑定上传码”消息码。 
        /// </summary>
        PlayerCode,

        /// <summary>
        ///“转移进度”消息码。 
        /// </summary>
        TransferProgress,

        /// <summary>
        ///“通过Facebook转移进度”消息码。
        /// </summary>
        TransferProgressWithFB,

        /// <summary>
        ///“验证支付”消息码。
        /// </summary>
        PayVerify,

        /// <summary>
        ///“STS验证支付”消息码。
        /// </summary>
        PaySTSVerify,

        /// <summary>
        ///“ios验证支付验证”消息码。
        /// </summary>
        PayIOSVerify,

        /// <summary>
        ///“观看视频奖励”消息码。
        /// </summary>
        AdsReward,
        
        /// <summary>
        ///消息码数量。 
        /// </summary>
        Count,
    }
}
