using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Build-wide constants. Most are static readonly and fixed when the type initialises. Only
/// IsDevMode, isPortrait, AppVersion, BuildNumber and OGIapProductDataList can be reassigned at
/// runtime.
/// </summary>
public class OGKey
{
   #region Main
   public static bool IsDevMode = false;                            // PRODUCTION: Remember to check this before release build

   public static readonly int GameFps = 60;                         // edit<> default = 30
   public static bool isPortrait = true;                            // Portrait = true; Landscape = false
   #endregion

   #region Tech
   public static readonly bool EnableAllTech = true;                // Please always make sure all true before release, also please check OturedConstant native debug true / false
   public static readonly bool EnableTechLogs = false;              // default = false

   public static readonly bool EnableOGAd = false;                // mobile ad config: admod
   public static readonly bool EnableOGCloudData = false;           // allow game data sync between devices for a same user if same app id
   public static readonly bool EnableOGCrossSell = false;
   public static readonly bool EnableOGFirebase = false;          // Firebase Cloud Message
   public static readonly bool EnableOGFacebook = true;            // facebook integration
   public static readonly bool EnableOGGeoip = true;
   public static readonly bool EnableOGGIF = false;
   public static readonly bool EnableOGGoogleAnalytics = false;
   public static readonly bool EnableOGGoogleStorage = false;
   public static readonly bool EnableOGIap = false;
   public static readonly bool EnableOGPromotion = false;
   public static readonly bool EnableOGAnalyticsServer = true;     // our game analytics
   public static readonly bool EnableOGRateUs = false;
   public static readonly bool EnableOGUpgrade = false;
   public static readonly bool EnableOGVideo = false;

   public static readonly bool OpenBackdoorOnStartup = false;
   #endregion

   #region General
   /// <summary>
   /// Sku feeds the package name, BundleId, the store links, DeepLinkScheme, OGRemoteSku and
   /// OGCrossSellPriorityKey. Changing it changes all of them.
   /// </summary>
   public static readonly string Sku = "table";                    // just short name for differeniate every apps. Never duplicated each other
   public static readonly string AppShortNameOnDevice = "Ping Pong";
   public static readonly string AppStoreTitle = "Not_yet_set";     // Appear in store page for displaying

   public static readonly string ProjectVersionCode = "m2";         // due to selling same design for 2 places

   // PRODUCTION : Please make sure these constants is true before release
   public static readonly string IOSAppVersion = "1.0";             // just string
   public static readonly int IOSBuildNumber = 1;
   public static readonly string IOSAppId = "Not_yet_set";          // for generating google play link and itune link
   public static readonly int IOSDeepLinkSchemeIndex = 0;           // for generating deeplink for cross sell. -1 = disable. For IOS 9+ only. MUST to be increasement: 0001, 0002, ..., 0020

   // PRODUCTION : Please make sure these constants is true before release
   public static readonly string AndroidAppVersion = "1.1";          // depends on version
   public static readonly int AndroidBuildNumber = 7;               // depends on later constant "AndroidPackageName", must be true!

   // Common would be equals with value of BundleId
   public static string AppVersion = "1.0";                         // to be defined next
   public static int BuildNumber = 1;                               // to be defined next

   // PRODUCTION : Please make sure these constants is true before release
   public static readonly string AndroidPackageName                 // for android device to know what is the app id
      = "com.rentelor." + Sku;
   /// <summary>
   /// Static fields initialise in textual order. BundleId must stay below AndroidPackageName, and
   /// the Google Play links below BundleId. Moved above, they would read null and the id would drop
   /// out of the links.
   /// </summary>
   public static readonly string BundleId = AndroidPackageName;
   public static readonly string DeepLinkScheme                     // to be used for deeplinking
      = "comrentelor" + Sku;
   /// <summary>
   /// This reads IOSDeepLinkSchemeIndex, which is declared above, so that value is already set
   /// here.
   /// </summary>
   public static readonly string DeepLinkSchemeIOS9Index            // to be used for deeplinking
      = "comrentelor" + OGTechUtil.PadZero(IOSDeepLinkSchemeIndex, 4);

   // PRODUCTION : Please make sure these constants is true before release
   public static readonly string ItunesLinkForWeb =                 // To IOS devcie browser, where have NO "open_app" param
      "https://itunes.apple.com/us/app/id" + IOSAppId + "?mt=8";

   public static readonly string ItunesLinkForIOSDevice =           // To IOS devcie browser, where have "open_app" param
      "itms-apps://itunes.apple.com/us/app/id" + IOSAppId + "?mt=8";

   // PRODUCTION : Please make sure these constants is true before release
   public static readonly string GooglePlayLinkForWeb =             // To Entire Web browser, where have NO "open_app" param
      "https://play.google.com/store/apps/details?id=" + BundleId;

   public static readonly string GooglePlayLinkForAndroidDevice =   // To Android Device browser, where have "open_app" param
      "market://details?id=" + BundleId;
   #endregion

   #region Ads
   public static readonly string OGAdIOSBannerUnitId = string.Empty; // Check Information Board for google account
   public static readonly string OGAdIOSInterstitialUnitId = string.Empty; // Check Information Board for google account
   public static readonly string OGAdIOSVideoUnitId = string.Empty; // Check Information Board for google accoun
   public static readonly string OGAdIOSNativeUnitId = string.Empty; // Check Information Board for google accoun

   public static readonly string OGGoogleAnalyticsIOSTrackingId = string.Empty; // Check Information Board for google account

   public static readonly string OGAdAndroidBannerUnitId = string.Empty; // Check Information Board for google account
   public static readonly string OGAdAndroidInterstitialUnitId = string.Empty; // Check Information Board for google account
   public static readonly string OGAdAndroidVideoUnitId = string.Empty; // Check Information Board for google account
   public static readonly string OGAdAndroidNativeUnitId = string.Empty; // Check Information Board for google accoun

   public static readonly string OGGoogleAnalyticsAndroidTrackingId = string.Empty; // Check Information Board for google account
   #endregion

   #region Facebook
   public static readonly string FacebookAppID = "YOUR_FACEBOOK_APP_ID";  // Check Information Board for facebook

   public static readonly string FacebookAppNamespace = "comrentelortable"; // Check Information Board for facebook

   public static readonly int OGFacebookNumOfFriendsRequest = 2000; // default value no need change
   public static readonly int OGFacebookNumOfAppRequest = 100; // default value no need change
   #endregion

   #region Online server
   public static readonly string OGServerApiPath = "https://game-server.example/api/v4"; // default value no need change
   public static readonly string OGServerApiKey = "YOUR_SERVER_API_KEY"; // default value no need change
   #endregion

   #region Remote Config
   /// <summary>
   /// These mirror Sku and OGServerApiPath. Declaration order matters here for the same reason as
   /// BundleId.
   /// </summary>
   public static readonly string OGRemoteSku = Sku;
   public static readonly string OGRemoteServerPath = OGKey.OGServerApiPath;
   #endregion

   #region Ad
   public static readonly AdPosition OGAdBannerPosition = AdPosition.Bottom; // default AdPosition.Bottom
   public static readonly AdSize OGAdNativeSize = new AdSize(300, 100); // Check Information Board for google account
   public static readonly AdPosition OGAdNativePosition = AdPosition.Bottom; // default AdPosition.Bottom
   #endregion

   #region Cross Sell
   public static readonly string OGCrossSellPriorityKey = OGKey.Sku;
   #endregion

   #region GeoIp
   public static readonly string OGGeoipUrl = "https://geoip.maxmind.com/geoip/v2.1/country/me"; // default value no need change
   public static readonly string OGGeoipUserId = "YOUR_GEOIP_USER_ID"; // default value no need change
   public static readonly string OGGeoipLicenseKey = "YOUR_GEOIP_LICENSE_KEY"; // default value no need change
   #endregion

   #region IAP
   public static readonly string OGIapAndroidInAppBillingBase64EncodedRSAPublicKey = string.Empty; // default empty
   /// <summary>
   /// A single static list shared by every reader of OGKey. It is mutable, and changes made
   /// anywhere are seen everywhere.
   /// </summary>
   public static List<OGIapProductData> OGIapProductDataList = new List<OGIapProductData>(); // default empty list
   #endregion

   #region analytics server
   public static readonly string OGAnalyticsServerUrl = "https://game-analytics.example";
   public static readonly string OGAnalyticsServerApiKey = "YOUR_ANALYTICS_SERVER_API_KEY"; // reserved for enhanced auth channels
   #endregion

   #region Native Rate Us
   public static readonly string AskTitleInReview = "Love This Game?";
   public static readonly string AskMessageInReview = "Rate us, please?  :)";
   public static readonly string ThankTitleInReview = "Greatly Appreciated!";
   public static readonly string ThankMessageInReview = "Thank you for your kind rating!";
   public static readonly string AskTitleNonIncent = "Love This Game?";
   public static readonly string AskMessageNonIncent = "Rate us 5★, please?  :)";
   public static readonly string ThankTitleNonIncent = "Greatly Appreciated!";
   public static readonly string ThankMessageNonIncent = "Thank you for your kind rating!";
   /// <summary>
   /// The {0} in the incent texts is a composite format placeholder. Keep it when rewording, and
   /// double any literal brace.
   /// </summary>
   public static readonly string AskTitleIncent = "One Time Offer";
   public static readonly string AskMessageIncent = "Rate Us 5★ and get {0} FREE coins instantly!\n\nOffer limited to this prompt only";
   public static readonly string ThankTitleIncent = "{0} Free Coins";
   public static readonly string ThankMessageIncent = "Thank you for your kind rating! We have added {0} free coins for you.";
   #endregion

   #region Native Upgrade
   public static readonly string OptionUpgradeTitle = "New Version Available";
   public static readonly string OptionUpgradeMessage = "A new version is available for download. Update now?";
   public static readonly string OptionUpgradePositiveButton = "Go to Store";
   public static readonly string OptionUpgradeNegativeButton = "No";
   public static readonly string CompulsoryUpgradeTitle = "New Version Available";
   public static readonly string CompulsoryUpgradeMessage = "There is a new version available. Please update from app store.";
   public static readonly string CompulsoryUpgradePositiveButton = "Go to Store";
   #endregion

   #region platform values
   /// <summary>
   /// Copies the platform's version and build into AppVersion and BuildNumber. For example, on
   /// Android this gives "1.1" and 7. On a platform that is neither iOS nor Android, 1.0 and 1
   /// stay. Call it before anything reads AppVersion or BuildNumber.
   /// </summary>
   public static void SetPlatformValues()
   {
      if (OGPlatform.IsIOS)
      {
         OGKey.AppVersion = OGKey.IOSAppVersion;
         OGKey.BuildNumber = OGKey.IOSBuildNumber;
      }
      else if (OGPlatform.IsAndroid)
      {
         OGKey.AppVersion = OGKey.AndroidAppVersion;
         OGKey.BuildNumber = OGKey.AndroidBuildNumber;
      }
   }
   #endregion
}
