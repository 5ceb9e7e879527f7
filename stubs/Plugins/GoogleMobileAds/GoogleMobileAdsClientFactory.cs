// Stand-in for the Google Mobile Ads SDK (ad service): the client factory MobileAds finds in Assembly-CSharp; no ads are served.
using UnityEngine;
using GoogleMobileAds.Common;

namespace GoogleMobileAds
{
    public class GoogleMobileAdsClientFactory
    {
        public static IMobileAdsClient MobileAdsInstance()
        {
            return new NoAdsClient();
        }

        class NoAdsClient : IMobileAdsClient
        {
            public void Initialize(string appId)
            {
                Debug.Log("[GoogleMobileAds] Initialize(" + appId + "): no ads are served here.");
            }
        }
    }
}
