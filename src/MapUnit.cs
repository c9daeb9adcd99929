/// <summary>
/// Map cell kinds numbered in declaration order from Null (0) to BlockGravity (12).
/// </summary>
public enum MapUnit
{
        Null,

        Wall,

        Gate,

        Player,

        Coin,

        CoinVisible,

        WallVisible,

        Wall_DestroyAble,

        BlockBalance,

        BlockLight,

        BlockNormal,

        BlockSleep,

        BlockGravity,
}
