using System;
using System.Reflection;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The main entry point for Google Mobile Ads SDK settings and utility methods.
    /// </summary>
    public class MobileAds
    {
        /// <summary>
        /// Created once while the type initialises. If the factory lookup throws, MobileAds fails
        /// to initialise, and every later call throws TypeInitializationException.
        /// </summary>
        private static readonly IMobileAdsClient client = GetMobileAdsClient();

        /// <summary>
        /// Initialize the Google Mobile Ads SDK. This must only be called once in your app.
        /// </summary>
        /// <param name="appId">The AdMob app id.</param>
        public static void Initialize(string appId)
        {
            client.Initialize(appId);
        }

        private static IMobileAdsClient GetMobileAdsClient()
        {
            // The factory is found by name in Assembly-CSharp. Renaming or moving that class makes
            // GetType return null.
            Type type = Type.GetType("GoogleMobileAds.GoogleMobileAdsClientFactory,Assembly-CSharp");
            MethodInfo methodInfo = type.GetMethod("MobileAdsInstance",
                BindingFlags.Static | BindingFlags.Public);
            return (IMobileAdsClient) methodInfo.Invoke(null, null);
        }
    }
}
