using UnityEngine;


//背景音乐数据
public class UAudio
{
    //音乐id,用于查找音乐文件的资源
    public AudioId id;
    //音乐剪辑
    public AudioClip clip;
}
//游戏中产生的动画特效数据
public class UEffect
{
    //游戏中产生的gameobject
    public GameObject _gameobject;
}

/// <summary>
/// 每关数据
/// </summary>
[System.Serializable]
public class ULevel
{
    //关卡id
    public int id;
    //关卡关卡要求的步数
    public int useBlock;
    //关卡奖杯发放类型
    public GlobalConfig.TrophyType curTrophy;
    /// <summary>
    /// Marks whether the arrival reward has already been claimed.
    /// </summary>
    public bool isGetArrivedReward;
}
