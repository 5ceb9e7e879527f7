// Stand-in for the Google Mobile Ads SDK (ad service): the platform client interface.
namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
    }
}
