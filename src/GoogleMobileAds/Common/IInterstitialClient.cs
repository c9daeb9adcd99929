using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Create, then load, then show; the outcome of a load arrives through OnAdLoaded or
    /// OnAdFailedToLoad.
    /// </summary>
    public interface IInterstitialClient
    {
	    // Initialization methods.

	    void CreateInterstitialAd(string adUnitId);

	    void LoadAd(AdRequest request);

	    // Returns whether an ad is loaded and ready to be displayed.
        bool IsLoaded();

        /// <summary>
        /// IsLoaded reports readiness, so check it before calling ShowInterstitial.
        /// </summary>
        void ShowInterstitial();

	    void DestroyInterstitial();
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        // Called when the ad is closed.  Typically the developer would choose to load another
        // advertisement.
        event EventHandler<EventArgs> OnAdClosed;


        event EventHandler<EventArgs> OnAdLeavingApplication;
    }
}
