/*
 * Message pair for the sock reward: the request carries one int, coni, and the reply adds no
 * fields to its base class.
 */
using System;
using Utility;

namespace Proto
{
    /// <summary>
    /// 袜子奖励协议请求
    /// </summary> 
    [Serializable]
    public class SocksRewardRequest : ProtoRequestBasic
    {
        public int coni;
    };
    /// <summary>
    /// 袜子奖励协议反馈
    /// </summary>
    [Serializable]
    public class SocksRewardResponse : ProtoResponseBasic
    {
    };
}
