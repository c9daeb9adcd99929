/// <summary>
/// What a rewarded video is watched for.
/// </summary>
public enum ADSType
{
    /// <summary> 体力 </summary>
    vit,
    /// <summary> 关卡奖励 </summary>
    blocks,
}
