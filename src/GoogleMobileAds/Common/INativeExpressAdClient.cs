/*
 * Native express ad view contract covering creation, loading with an AdRequest, and showing,
 * hiding and destroying the view. Events report loading, failure, opening, closing and leaving the
 * application.
 */
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    public interface INativeExpressAdClient
    {
        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        void CreateNativeExpressAdView(string adUnitId, AdSize adSize,
                AdPosition position);

        /// <summary>
        /// This overload places the view at integer x and y coordinates instead of at a preset
        /// AdPosition.
        /// </summary>
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize,
                int x, int y);

        void LoadAd(AdRequest request);

        void ShowNativeExpressAdView();

        void HideNativeExpressAdView();

        void DestroyNativeExpressAdView();
    }
}
