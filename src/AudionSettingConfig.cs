/*
 * A ScriptableObject asset storing per-clip audio settings that are found by clip name, alongside
 * a runtime-only AssetBundle reference. GetAudionConfig scans the list in order and returns the
 * first entry whose clip name matches, or null if none does. UnloadBundle releases the bundle and
 * clears the field, so calling it again does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility;
/// <summary>
/// 音乐设置脚本
/// </summary>
[CreateAssetMenu(menuName = "AudionSetting/CreateConfig",fileName ="修改此处名字方便归类")]
public class AudionSettingConfig : ScriptableObject
{

    /// <summary>
    /// 关联的AssetBundle(可在编辑器创建模拟AssetBundle)
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public AssetBundle assetBundle;
    //音乐配置
    [HideInInspector]
    [SerializeField]
    List<AudionConfig> configs = new List<AudionConfig>();
    /// <summary>
    /// 获取音频配置数据
    /// </summary>
    /// <param name="clipName"></param>
    /// <returns></returns>
    public AudionConfig GetAudionConfig(string clipName)
    {
        if (configs == null)
            return null;
        for (int i=0;i< configs.Count;i++)
        {
            // Entries with no clip assigned are skipped instead of being compared.
            if (configs[i].audionClip == null)
                continue;
            if (configs[i].audionClip.name==clipName)
                return configs[i];
        }
        return null;
    }
    /// <summary>
    /// 卸载AssetBundle
    /// </summary>
    public void UnloadBundle()
    {
        if (assetBundle != null)
        {
            assetBundle.Unload(false);
            assetBundle = null;
        }
    }
    [System.Serializable]
    public class AudionConfig
    {
        /// <summary>
        /// 音频
        /// </summary>
        public AudioClip audionClip;
        /// <summary>
        /// 延迟播放
        /// </summary>
        public float delayTime;
        public float max;
        public bool isLoop;
        /// <summary>
        /// 音频描述
        /// </summary>
        public string describe="描述这个音效作用";
    }
}
