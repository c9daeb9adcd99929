namespace Excel2Json
{
    /// <summary>
    /// 常量表（一行，ID 1）：体力、默认角色皮肤、列表分页与玩家关卡的奖励
    /// </summary>
    public class ConstantConfig : ConfigBase
    {
        public int staminaMax;
        /// <summary> 恢复一点体力的秒数 </summary>
        public int staminaRecoverTime;
        /// <summary> 进入关卡消耗的体力 </summary>
        public int staminaCon;
        /// <summary> 默认角色皮肤（LevelSkinConfig ID） </summary>
        public int playerSkin;
        /// <summary> 玩家关卡列表每页的数量 </summary>
        public int findLevelMaxCount;
        //挑战玩家关卡的奖励，同LevelConfig
        public int[] normalRewardType;
        public int[] normalRewardAmount;
        public int[] perfectRewardType;
        public int[] perfectRewardAmount;
        public int[] adRewardType;
        public int[] adRewardAmount;
    }
}
