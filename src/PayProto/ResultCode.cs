namespace PayProto
{

    /// <summary>
    ///结果码。 
    /// </summary>
    public enum ResultCode
    {
        /// <summary>
        ///空。 
        /// </summary>
        None = 0,

        /// <summary>
        ///成功。 
        /// </summary>
        Succeed = 1,

        /// <summary>
        ///失败。 
        /// </summary>
        Failure = 2,
    }
}
