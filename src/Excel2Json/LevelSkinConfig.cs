/*
 * One row of the skin table. Each int array gives per-variant weights for one decoration kind, and
 * a second set of arrays prefixed balance sits beside the plain ones.
 */
namespace Excel2Json
{
    /// <summary>
    /// 皮肤表：关卡部件、背景、门与角色（brushType 5）的模型
    /// </summary>
    public class LevelSkinConfig : ConfigBase
    {
        /// <summary> 模型（prefab）名 </summary>
        public string partName;
        public int brushType;
        public string icon;
        // 每种装饰各变体的权重（百分比，模型名 partName_Wall_1 ...）
        public int[] wall;
        public int[] grass;
        public int[] upDecorate;
        public int[] downDecorate;
        public int[] angleDecorate;
        public int[] bald;
        public int[] balanceWall;
        public int[] balanceGrass;
        public int[] balanceUpDecorate;
        public int[] balanceDownDecorate;
        public int[] balanceAngleDecorate;
        public int[] balanceBald;
    }
}
