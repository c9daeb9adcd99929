using System;

namespace SyncData
{
    /// <summary>
    ///“通关及操作行为”信息类型。 
    /// </summary>
    [Serializable]
    public enum BehaviorType
    {
        /// <summary>
        ///进入关卡
        /// </summary>
        EnterLevel = 0,

        /// <summary>
        ///游戏提示
        /// </summary>
        HintLevel = 1,

        /// <summary>
        ///修改昵称
        /// </summary>
        AlterName = 2,

        /// <summary>
        ///关卡通关
        /// </summary>
        ClearingLevel = 3,

        /// <summary>
        ///保存关卡
        /// </summary>
        SaveLeve = 4,

        /// <summary>
        ///修改关卡名
        /// </summary>
        AlaterLevelName = 5,

        /// <summary>
        ///触发奖励
        /// </summary>
        GetLevelAward = 6,

        /// <summary>
        ///删除关卡
        /// </summary>
        DeleteCusLevel = 7,
    }
}
