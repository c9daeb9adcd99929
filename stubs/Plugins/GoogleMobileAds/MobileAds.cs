// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api). src/GoogleMobileAds holds some
// of its own files (the client interfaces, Gender, NativeAdType). An ad loads at once and, when shown,
// closes at once with its reward. Nothing is sent anywhere.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds.Initialize " + appId);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    /// <summary>The rewarded video: one for the app.</summary>
    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd s_instance = new RewardBasedVideoAd();
        bool mLoaded;

        public static RewardBasedVideoAd Instance { get { return s_instance; } }

        /// <summary>Not raised: a video always loads.</summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            mLoaded = true;
        }

        public bool IsLoaded() { return mLoaded; }

        /// <summary>Plays the loaded video, which ends at once: it rewards and closes.</summary>
        public void Show()
        {
            if (!mLoaded) return;
            mLoaded = false;
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
