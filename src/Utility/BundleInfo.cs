/*
 * A serializable record holding only a bundle's name, as a public field.
 */
using System;

namespace Utility
{
    ///<summary>
    ///捆绑包信息：捆绑包名，即StreamingAssets（或更新后persistentDataPath/BundlAsset）下的文件夹名
    ///</summary>
    [Serializable]
    public class BundleInfo
    {
        public string name;
    }
}
