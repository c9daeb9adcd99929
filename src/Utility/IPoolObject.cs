using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Pool object.
    /// </summary>
    public interface IPoolObject
    {

        /// <summary>
        /// Gets or sets the name of the pool object.
        /// </summary>
        /// <value>The name of the pool object.</value>
        string poolObjName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is use.
        /// </summary>
        /// <value><c>true</c> if this instance is use; otherwise, <c>false</c>.</value>
        bool isUse { get; set; }

        /// <summary>
        /// Gets or sets the prefab hash.
        /// </summary>
        /// <value>The prefab hash.</value>
        int PrefabHash { get; set; }

        /// <summary>
        /// Gets or sets the transform.
        /// </summary>
        /// <value>The transform.</value>
        Transform myTran { get; set; }

        /// <summary>
        /// Resets the data.
        /// </summary>
        void ResetData();

        /// <summary>
        /// Actives the object.
        /// </summary>
        void ActiveObj();

        /// <summary>
        /// Dormancies the object.
        /// </summary>
        void DormancyObj();

        /// <summary>
        /// Destroies the object.
        /// </summary>
        void DestroyObj();

    }
}
