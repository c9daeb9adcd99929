/*
 * Message pair for the daily check-in: the request adds no fields to its base class, and the reply
 * adds nextRewardTime.
 */
using System;
using Utility;

namespace Proto
{
    /// <summary>
    /// 签到协议请求
    /// </summary> 
    [Serializable]
    public class EverydayRewardRequest : ProtoRequestBasic
    {

        public EverydayRewardRequest()
        {

        }

    };
    /// <summary>
    /// 签到协议反馈
    /// </summary>
    [Serializable]
    public class EverydayRewardResponse : ProtoResponseBasic
    {
        public long nextRewardTime;
    };
}
