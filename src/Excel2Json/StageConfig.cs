namespace Excel2Json
{
    /// <summary>
    /// 章节表
    /// </summary>
    public class StageConfig : ConfigBase
    {
        /// <summary> 章节名的语言ID </summary>
        public int stageName;
        /// <summary> 第一关，-1为未开放 </summary>
        public int startLevel;
    }
}
