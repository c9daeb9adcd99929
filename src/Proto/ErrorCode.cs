namespace Proto
{

    /// <summary>
    ///错误码。 
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        ///空。 
        /// </summary>
        None,

        /// <summary>
        ///账号异常。 
        /// </summary>
        Account,

        /// <summary>
        ///关卡不存在。 
        /// </summary>
        LevelAbsent,

        /// <summary>
        ///不可挑战该关卡。 
        /// </summary>
        GradeFailure,

        /// <summary>
        ///客户端数据异常。 
        /// </summary>
        ClientDataException,

        /// <summary>
        ///服务器数据异常。 
        /// </summary>
        ServerDataException,

        /// <summary>
        ///查询的资料中含有敏感字符。 
        /// </summary>
        SensitiveInfo,

        /// <summary>
        ///服务器繁忙。 
        /// </summary>
        ServerBusy,

        /// <summary>
        ///账号已经绑定了另一个Facebook账号。 
        /// </summary>
        AlreadyBindOtherAccount,

        /// <summary>
        ///不合法的玩家上传码。 
        /// </summary>
        InvalidPlayerCode,

        /// <summary>
        ///FB还没有绑定玩家。 
        /// </summary>
        FacebookUnBind,

        /// <summary>
        ///转移订单已经过期 
        /// </summary>
        OverTime,

        /// <summary>
        ///token错误 
        /// </summary>
        Token,

        /// <summary>
        ///DeviceID错误
        /// </summary>
        DeviceIDError,

        /// <summary>
        ///UnKnow
        /// </summary>
        UnKnow
    }
}
