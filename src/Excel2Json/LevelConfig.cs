namespace Excel2Json
{
    /// <summary>
    /// 关卡表
    /// </summary>
    public class LevelConfig : ConfigBase
    {
        /// <summary> 所属章节 </summary>
        public int inStage;
        /// <summary> 关卡序号的显示文字 </summary>
        public string levelName;
        /// <summary> 关卡名的语言ID </summary>
        public int levelDescription;
        /// <summary> 关卡数据资源名（LevelData .asset） </summary>
        public string levelData;
        /// <summary> 下一关，-1为本章最后一关 </summary>
        public int nextLevel;
        /// <summary> 首次到达的金币奖励，-1为没有 </summary>
        public int arrivedReward;
        public int[] normalRewardType;
        public int[] normalRewardAmount;
        public int[] perfectRewardType;
        public int[] perfectRewardAmount;
        public int[] adRewardType;
        public int[] adRewardAmount;
    }
}
