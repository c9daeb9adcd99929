/*
 * Gender values with explicit codes: Unknown 0, Male 1 and Female 2.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2,
    }
}
