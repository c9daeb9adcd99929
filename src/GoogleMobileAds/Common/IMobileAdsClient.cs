/*
 * Contract with a single Initialize call that takes an app ID string.
 */
namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
    }
}
