using System;
using System.Collections.Generic;

namespace Utility
{

    ///<summary>
	///全部可打包资源信息
	///</summary>
    [Serializable]
    public struct AllPackedAssetsInfo
    {

        ///<summary>
		///打包的资源信息集合
		///</summary>
        public List<AssetInfo> assetsList;


        ///<summary>
		///捆绑包信息集合
		///</summary>
        public List<BundleInfo> bundlsList;


    }
}
