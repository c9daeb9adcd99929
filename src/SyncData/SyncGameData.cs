using System;
using System.Collections.Generic;
using Proto;

namespace SyncData
{
    /// <summary>
    /// 离线时记录下的操作行为，下次登录时随登录请求一起发给服务器。
    /// Each entry has the shape the server answers with (SyncDataResponse): a BehaviorType and its
    /// parameters as strings.
    /// </summary>
    [Serializable]
    public class SyncGameData
    {
        public List<SyncDataResponse> syncBehavior = new List<SyncDataResponse>();
    }
}
