/// <summary>
/// 音乐id,用于查找音乐文件的资源（UAudio.id）
/// </summary>
public enum AudioId
{
}
