namespace PayProto
{

    /// <summary>
    ///“支付项目”消息码
    /// </summary>
    public enum MsgCode
    {

        /// <summary>
        ///“验证支付”消息码。 
        /// </summary>
        ValidationPaly = 20,
    }
}
