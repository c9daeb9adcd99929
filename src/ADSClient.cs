using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The rewarded-video client: loads a video for its ad unit and, when one is shown, reports
/// whether the player earned the reward once the video closes; a new video is then requested.
/// </summary>
public class ADSClient
{
    private string adUnitId;
    private RewardBasedVideoAd videoAd;
    private Action<bool> showCallBack;
    private bool isRewarded;

    public void Init(string adUnitId)
    {
        this.adUnitId = adUnitId;
        videoAd = RewardBasedVideoAd.Instance;
        videoAd.OnAdFailedToLoad += (sender, args) => Debug.Log("视频广告加载失败 " + args.Message);
        videoAd.OnAdRewarded += (sender, args) => isRewarded = true;
        videoAd.OnAdClosed += (sender, args) => OnClosed();
    }

    public void RequestVideoAD()
    {
        videoAd.LoadAd(new AdRequest.Builder().Build(), adUnitId);
    }

    public bool AdReady()
    {
        return videoAd.IsLoaded();
    }

    public void ShowVideoAD(Action<bool> callBack)
    {
        showCallBack = callBack;
        isRewarded = false;
        videoAd.Show();
    }

    private void OnClosed()
    {
        Action<bool> callBack = showCallBack;
        showCallBack = null;
        RequestVideoAD();
        if (callBack != null)
        {
            callBack(isRewarded);
        }
    }
}
