/*
 * Marked Serializable so Unity's serializers can fill its two public fields.
 */
using System;

namespace Utility
{
    ///<summary>
    ///打包的资源信息：资源名（带扩展名）与它所在的捆绑包
    ///</summary>
    [Serializable]
    public class AssetInfo
    {
        public string name;
        public string bundle;
    }
}
