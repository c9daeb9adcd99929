namespace Excel2Json
{
    /// <summary>
    /// 编辑器画笔表：每种关卡类型可用的部件
    /// </summary>
    public class EditorLevelConfig : ConfigBase
    {
        /// <summary> 默认皮肤（LevelSkinConfig ID） </summary>
        public int skinID;
        /// <summary> 4门 5角色 6背景 ... </summary>
        public int brushType;
        /// <summary> 可用的关卡类型 </summary>
        public int[] belongsLevel;
        /// <summary> 1为不在画笔栏（固定部件） </summary>
        public int noBrush;
        public string icon;
    }
}
