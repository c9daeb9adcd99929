/*
 * Loads audio setting configs, either from asset bundles or as plain assets, and plays named clips
 * through a growing pool of play elements, each of which owns its own AudioSource. A play request
 * finds the first loaded config that holds a clip for the name, then takes an idle element from
 * the pool or adds a new one, and hands the config to it. Background music also tracks the current
 * game part and the last requested track, so a repeat request for the same part is skipped and
 * muted music can be resumed. The music and sound switches live in the saved local settings and
 * are checked before playing.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Utility;

public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    [SerializeField]
    public List<AudionSettingConfig> audionSettingConfigs = new List<AudionSettingConfig>();
    /// <summary>
    /// Pool of play elements. It grows only through GetAudionPlayElementForPlay and is emptied by
    /// CloseAllAudio and Dispose.
    /// </summary>
    private List<AudionPlayElement> aps = new List<AudionPlayElement>();
    /// <summary>
    /// Game part whose music PlayBGM last started. It is reset to GamePart.Null whenever music is
    /// stopped or switched off, so the next PlayBGM is not skipped.
    /// </summary>
    private GamePart part;
    /// <summary>
    /// Last requested background track. It is kept even when music is off, so StopBgm and
    /// RecoverBgm can still find it.
    /// </summary>
    public string m_currBGM;

    public string currBGM
    {
        get
        {
            return m_currBGM;
        }
    }

    public LoadResourceTask AddAudionSettingConfig(string audionConfigName, Action<AudionSettingConfig> callBack = null)
    {
        LoadResourceTask task = null;
        // In bundle mode the bundle is stored on the config and the task is marked
        // isNoUnloadBundle, so UnloadBundle in RemoveAudionSettingConfig or Dispose releases it.
        // If the bundle comes back null, nothing is added and the callback is not called.
        if (AssetsManagerFor5.Instance.isBundle)
        {
            AssetInfo info = AssetsManagerFor5.Instance.GetAssetInfo(audionConfigName + ".asset");
            task = AssetsManagerFor5.Instance.AddBundleTask(info.bundle, delegate(AssetBundle bundle) {
                if (bundle != null)
                {
                    AudionSettingConfig config = bundle.LoadAsset<AudionSettingConfig>(audionConfigName + ".asset");
                    config.assetBundle = bundle;
                    config.name = audionConfigName;
                    // Configs are searched in the order they finish loading, so when a name
                    // appears in several configs, the one loaded earliest wins.
                    audionSettingConfigs.Add(config);
                    if (callBack != null)
                    {
                        callBack(config);
                    }
                }
            }, null);
            task.isNoUnloadBundle = true;
        }
        else
        {
            task = AssetsManagerFor5.Instance.AddAssetTask(audionConfigName + ".asset", delegate(UnityEngine.Object obj, object userData) {
                AudionSettingConfig config = (AudionSettingConfig)obj;
                config.name = audionConfigName;
                audionSettingConfigs.Add(config);
                if (callBack != null)
                {
                    callBack(config);
                }
            }, null);
        }
        return task;
    }

    public void RemoveAudionSettingConfig(string configName)
    {
        // Only the first config with a matching name is unloaded and removed.
        for (int i = 0; i < audionSettingConfigs.Count; i++)
        {
            if (audionSettingConfigs[i].name == configName)
            {
                audionSettingConfigs[i].UnloadBundle();
                audionSettingConfigs.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first element that is not playing, or else adds a new one, so the pool grows
    /// only when every existing element is busy.
    /// </summary>
    private AudionPlayElement GetAudionPlayElementForPlay()
    {
        for (int i = 0; i < aps.Count; i++)
        {
            if (aps[i].isPlay == false)
            {
                return aps[i];
            }
        }
        AudionPlayElement ape = new AudionPlayElement();
        aps.Add(ape);
        return ape;
    }

    /// <summary>
    /// Idle elements still keep their last clip name, so only a busy element is returned.
    /// </summary>
    private AudionPlayElement GetAudionPlayElementForName(string clipName)
    {
        for (int i = 0; i < aps.Count; i++)
        {
            // clipName is the clip asset's name as set by Play, so this matches only when the
            // requested name equals that asset name.
            if (aps[i].isPlay && aps[i].clipName == clipName)
            {
                return aps[i];
            }
        }
        return null;
    }

    public void CloseAllAudio()
    {
        for (int i = 0; i < aps.Count; i++)
        {
            aps[i].StopClip();
            // Destroys each element's AudioSource object before the pool is cleared.
            aps[i].DeleAudio();
        }
        aps.Clear();
    }

    private AudionSettingConfig.AudionConfig GetAudionConfig(string clipName)
    {
        for (int i = 0; i < audionSettingConfigs.Count; i++)
        {
            AudionSettingConfig.AudionConfig config = audionSettingConfigs[i].GetAudionConfig(clipName);
            // A config entry without a clip is skipped so that a later config can supply it. When
            // none matches, null is returned and Play ignores it.
            if (config != null && config.audionClip != null)
            {
                return config;
            }
        }
        Debug.LogWarning("没有配置这个音效：" + clipName);
        return null;
    }

    public void StopAudion(string clipName)
    {
        AudionPlayElement ape = GetAudionPlayElementForName(clipName);
        if (ape != null)
        {
            ape.StopClip();
        }
    }

    public void StopBGM(string clipName)
    {
        AudionPlayElement ape = GetAudionPlayElementForName(clipName);
        // Clearing part makes the next PlayBGM start even when it is called for the same part.
        part = GamePart.Null;
        if (ape != null)
        {
            ape.StopClip();
        }
    }

    public AudionPlayElement PlayBGM(string clipName, GamePart _part)
    {
        // 如果当前播放的背景音乐与需要播放的背景音乐一致则不执行操作
        if (part == _part)
        {
            // Only the part is compared, not the clip name. For example, PlayBGM("a", X) followed
            // by PlayBGM("b", X) returns null here and "a" keeps playing.
            return null;
        }

        // 设置部分为当前部分
        part = _part;
        // 设置背景音为当前背景音乐
        m_currBGM = clipName;
        // 检查 设置背景音乐开关 是否开启，不开启则不播放背景音乐      
        if (!GameSaveManager.Instance.localSettingData.MusicOpen)
        {
            // Resetting part lets RecoverBgm replay this part later. m_currBGM is already updated,
            // so the skipped track is the one that gets resumed.
            part = GamePart.Null;
            return null;
        }

        return PlayBGMAudion(clipName);
    }

    /// <summary>
    /// 播放循环背景音乐 和一般的背景音乐的区别是不会检查当前播放的背景音乐 和 当前部分
    /// </summary>
    /// <param name="clipName"></param>
    /// <returns></returns>
    public AudionPlayElement PlayCycleBGM(string clipName)
    {
        // 设置背景音为当前背景音乐
        m_currBGM = clipName;
        // 检查 设置背景音乐开关 是否开启，不开启则不播放背景音乐      
        if (!GameSaveManager.Instance.localSettingData.MusicOpen)
        {
            return null;
        }

        // There is no part check, so each call takes another pooled element and starts the track
        // alongside any copy that is already playing.
        return PlayBGMAudion(clipName);
    }

    public AudionPlayElement PlayBGMAudion(string clipName)
    {
        // If the clip has no config, Play returns early and the element stays idle for reuse, but
        // it is still returned.
        AudionPlayElement ape = GetAudionPlayElementForPlay();
        ape.Play(GetAudionConfig(clipName));
        return ape;
    }

    public AudionPlayElement PlayAudion(string clipName)
    {
        AudionPlayElement ape = GetAudionPlayElementForPlay();
        // The element is taken before the sound switch is checked. While sound is off it stays
        // idle and is simply reused later.
        if (!GameSaveManager.Instance.localSettingData.SoundOpen)
        {
            return null;
        }
        ape.Play(GetAudionConfig(clipName));
        return ape;
    }

    public AudionPlayElement PlayAudion(AudionClipName clipName, bool isOverride)
    {
        if (!GameSaveManager.Instance.localSettingData.SoundOpen)
        {
            return null;
        }
        return this.PlayAudion(clipName.ToString(), isOverride);
    }

    public AudionPlayElement PlayAudion(string clipName, bool isOverride)
    {
        if (GameSaveManager.Instance.localSettingData == null)
        {
            return null;
        }
        if (!GameSaveManager.Instance.localSettingData.SoundOpen)
        {
            return null;
        }

        if (isOverride == false)
        {
            return PlayAudion(clipName);
        }
        else
        {
            // With override on, a busy element already playing this clip is stopped and restarted
            // on the same element, so repeated calls do not stack copies. Otherwise an idle
            // element is used.
            AudionPlayElement ape = GetAudionPlayElementForName(clipName);
            if (ape != null)
            {
                ape.StopClip();
            }
            else
            {
                ape = GetAudionPlayElementForPlay();
            }
            ape.Play(GetAudionConfig(clipName));
            return ape;
        }
    }

    public void StopBgm()
    {
        // Stops the element playing the last requested track and saves MusicOpen as false, which
        // makes later PlayBGM and PlayCycleBGM calls return null.
        StopAudion(currBGM);
        part = GamePart.Null;
        GameSaveManager.Instance.localSettingData.MusicOpen = false;
    }
    public void RecoverBgm(GamePart part)
    {
        GameSaveManager.Instance.localSettingData.MusicOpen = true;
        // After StopBgm, part is GamePart.Null, so this replays currBGM for any other part passed
        // in.
        PlayBGM(currBGM, part);
    }

    public void StopSound()
    {
        // Only blocks new sounds; sounds that are already playing are not stopped.
        GameSaveManager.Instance.localSettingData.SoundOpen = false;
    }
    public void RecoverSound()
    {
        GameSaveManager.Instance.localSettingData.SoundOpen = true;
    }

    public override void Dispose()
    {
        // Sources are destroyed and bundles unloaded before base.Dispose runs.
        for (int i = 0; i < aps.Count; i++)
        {
            aps[i].DeleAudio();
        }
        aps.Clear();

        for (int i = 0; i < audionSettingConfigs.Count; i++)
        {
            if (audionSettingConfigs[i] != null)
            {
                audionSettingConfigs[i].UnloadBundle();
            }
        }
        audionSettingConfigs.Clear();
        base.Dispose();
    }

    public void DeleCloseAudion()
    {
        for (int i = 0; i < aps.Count; i++)
        {
            // Destroys the AudioSource of idle elements but keeps the elements in the pool. Play
            // creates a fresh source for an element when it is reused.
            if (!aps[i].isPlay)
            {
                aps[i].DeleAudio();
            }
        }
    }
}
