/*
 * Plays one configured clip on a lazily created AudioSource and records whether it is busy, which
 * the pool in AudioManager relies on. Play copies the config onto the source and starts it either
 * at once or after the config's delay timer. A non-looping clip then gets a timer for its length
 * that calls AudionEnd, which marks the element idle, stops the source, cancels both timers and
 * fires the end callback once. StopClip does the same but drops the callback without calling it.
 */
using UnityEngine;
using Utility;
using System;


public class AudionPlayElement
{
    public bool isPlay;
    public AudionSettingConfig.AudionConfig clipConfig;
    public AudioSource source;
    public string clipName;
    private Action callBackEnd;
    private Timer timer;
    private Timer delayTimer;

    public void Play(AudionSettingConfig.AudionConfig config)
    {
        try
        {
            if (config == null)
            {
                return;
            }
            // A source destroyed by DeleAudio compares equal to null here, so a fresh one is
            // created under the manager.
            if (source == null)
            {
                GameObject sourceGo = new GameObject("ASC");
                sourceGo.transform.SetParent(AudioManager.Instance.transform);
                source = sourceGo.AddComponent<AudioSource>();
            }

            // If the clip's audio data cannot be loaded, the element ends at once and fires any
            // end callback.
            if (config.audionClip.loadState != AudioDataLoadState.Loaded)
            {
                bool isSucccess = config.audionClip.LoadAudioData();
                if (!isSucccess)
                {
                    AudionEnd();
                    return;
                }
            }

            clipName = config.audionClip.name;
            isPlay = true;
            clipConfig = config;

            source.playOnAwake = false;
            source.clip = config.audionClip;
            // A zero volume is treated as unset and written back to the shared config as 1. For
            // example, max 0 plays at 1, while max 0.4 plays at 0.4.
            if (config.max == 0f)
            {
                config.max = 1f;
            }
            source.volume = config.max;
            source.loop = config.isLoop;
            if (config.delayTime > 0)
            {
                delayTimer = TimerManager.Instance.AddTimer(config.delayTime, PlayAudion);
            }
            else
            {
                PlayAudion();
            }
        }
        catch (Exception err)
        {
            Debug.LogError(err);
        }
    }

    public void AddCallBack(Action callBackEnd)
    {
        // Only one callback is kept and a later call replaces it. StopClip and AudionEnd clear it,
        // so it has to be set again for each new play.
        this.callBackEnd = callBackEnd;
    }

    private void PlayAudion()
    {
        try
        {
            if (source.clip == null)
            {
                return;
            }
            if (source.clip.loadState != AudioDataLoadState.Loaded)
            {
                bool isSucccess = source.clip.LoadAudioData();
                if (!isSucccess)
                {
                    AudionEnd();
                    return;
                }
            }
            source.Play();
            // Looping clips get no end timer and stay busy until StopClip. The previous end timer
            // is removed first so a restarted element ends only once. For example, a 2.5 second
            // clip calls AudionEnd 2.5 seconds after source.Play.
            if (clipConfig.audionClip.length > 0 && !source.loop)
            {
                TimerManager.Instance.RemoveTimer(timer);
                timer = TimerManager.Instance.AddTimer(clipConfig.audionClip.length, AudionEnd);
            }
        }
        catch (Exception err)
        {
            Debug.LogError(clipName + " 音效失败" + err.StackTrace);
        }
    }

    public void StopClip()
    {
        isPlay = false;
        if (source == null)
        {
            return;
        }
        source.Stop();
        // Cancelling the delay timer stops a pending delayed start from playing after the stop.
        TimerManager.Instance.RemoveTimer(delayTimer);
        TimerManager.Instance.RemoveTimer(timer);
        callBackEnd = null;
    }

    private void AudionEnd()
    {
        isPlay = false;
        if (source == null)
        {
            return;
        }
        source.Stop();
        TimerManager.Instance.RemoveTimer(delayTimer);
        TimerManager.Instance.RemoveTimer(timer);
        if (callBackEnd != null)
        {
            callBackEnd();
        }
        callBackEnd = null;
    }

    public void DeleAudio()
    {
        if (source != null)
        {
            GameObject.Destroy(source.gameObject);
        }
    }
}
