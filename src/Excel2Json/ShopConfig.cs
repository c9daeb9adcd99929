namespace Excel2Json
{
    /// <summary>
    /// 商店表
    /// </summary>
    public class ShopConfig : ConfigBase
    {
        /// <summary> 商品名的语言ID </summary>
        public int text;
        /// <summary> 类别名的语言ID </summary>
        public int title;
        public string icon;
        /// <summary> 角标图，"-1"为没有 </summary>
        public string tagIcon;
        /// <summary> 1热卖 2金币 3道具（页签） </summary>
        public int page;
        /// <summary> 1为推荐（热卖页） </summary>
        public int isReferral;
        /// <summary> 商品类型：4去广告 6皮肤 ... </summary>
        public int type;
        /// <summary> 0下架 1上架 </summary>
        public int statu;
        /// <summary> 排序 </summary>
        public int roder;
        /// <summary> GlobalConfig.PriceType </summary>
        public int pricetype;
        public int price;
        public int num;
        public string googleItemId;
        /// <summary> 皮肤：{ brushType, LevelSkinConfig ID } </summary>
        public int[] extraValue;
        /// <summary> 皮肤可用的关卡类型 </summary>
        public int[] levelType;
    }
}
