/// <summary>
/// 全局配置：游戏用到的常量与枚举
/// </summary>
public class GlobalConfig
{
    /// <summary> 第一章的ID </summary>
    public const int startStageId = 1;

    // 跳跃曲线控制点的系数（Left/Right/Up/Down.GetCurvePoint）
    public const float factor1 = 0.3f;
    public const float factor2 = 0.5f;
    public const float factor3 = 0.8f;
    public const float factor4 = 0.5f;
    public const int threshold = 1;

    public const string androidStoreURL = "market://details?id=com.example.puzzlegame";
    public const string contectUrl = "mailto:support@example.com";

    /// <summary>
    /// 关卡类型。按章节顺序从0开始：章节ID-1即为该章的关卡类型
    /// </summary>
    public enum LevelType
    {
        /// <summary>
        /// Null sits below zero so that Normal is 0; e.g. chapter 4 gives 4 - 1 = 3, Balance.
        /// </summary>
        Null = -1,
        Normal = 0,
        Light = 1,
        Sleep = 2,
        Balance = 3,
        Gravity = 4,
        Stick = 5,
    }

    /// <summary>
    /// 关卡奖杯。新建的记录为Nothing
    /// </summary>
    public enum TrophyType
    {
        /// <summary>
        /// Being 0, Nothing is what an unset field of this type holds.
        /// </summary>
        Nothing,
        Lock,
        UnLock,
        Pass,
        Prefect,
    }

    public enum MoveType
    {
        Line,
        JumpUp,
        JumpDown,
    }

    public enum PlayerLoc
    {
        UnKnow,
        Left,
        Middle,
        Right,
    }

    public enum RotateDir
    {
        Staty,
        Clockwise,
        Anticlockwise,
        Both,
    }

    /// <summary>
    /// 重力方向，顺时针一步加一（GravityConvter按下标换算）
    /// </summary>
    public enum Gravity : byte
    {
        /// <summary>
        /// The declared order fixes the byte values: Down 0, Left 1, Up 2, Right 3.
        /// </summary>
        Down,
        Left,
        Up,
        Right,
    }

    public enum PlatformLocationState
    {
        Up,
        Down,
        LeftTop,
        LeftBottom,
        RightTop,
        RightBottom,
        UpLeftOverlap,
        UpRightOverlap,
        DownLeftOverlap,
        DownRightOverlap,
        LeftTopOverlap,
        LeftBottomOverlap,
        RightTopOverlap,
        RightBottomOverlap,
    }

    public enum PlayerBehaviour
    {
        Idle,
        Run,
        JumpUp,
        JumpDown,
        Ground,
    }

    public enum TweenType
    {
    }

    /// <summary>
    /// 商品价格类型（ShopConfig.pricetype）
    /// </summary>
    public enum PriceType
    {
        /// <summary>
        /// Numbering starts at 1, so a price type of 0 matches no member.
        /// </summary>
        Ads = 1,
        Coin = 2,
        RMB = 3,
    }

    /// <summary>
    /// 皮肤分类（ShopConfig.extraValue[0]，即brushType），All显示全部
    /// </summary>
    public enum SkinType
    {
        All = 0,
    }

    /// <summary>
    /// 关卡广告奖励类型（服务器的adsRewardType）
    /// </summary>
    public enum LevelAdsRewardType
    {
        /// <summary>
        /// The values must match the server's adsRewardType numbers, so members cannot be reordered
        /// or renumbered.
        /// </summary>
        Stamina = 1,
        Hit = 2,
        Coin = 3,
    }

    public enum ConfigurableObjType
    {
        Cube,
    }

    /// <summary>
    /// 编辑器关卡包：官方关卡即普通类型的关卡（播放第一章的背景音乐）
    /// </summary>
    public static class EditorLevelPackType
    {
        /// <summary>
        /// A const of enum type, so it can be used in switch cases and default arguments.
        /// </summary>
        public const LevelType OfficialLevel = LevelType.Normal;
    }

    /// <summary>
    /// 最近游玩的类型（recentlyType）：1剧情关卡
    /// </summary>
    public enum searchType
    {
        /// <summary>
        /// Only 1 has a name. Other recentlyType numbers still cast to this enum without error.
        /// </summary>
        Level = 1,
    }

    public enum protocolResult
    {
        /// <summary>
        /// Success is 1, so a default 0 never reads as success.
        /// </summary>
        Success = 1,
    }
}
