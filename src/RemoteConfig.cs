using System;
using UnityEngine;

/// <summary>
/// Defaults that apply until other values replace them. Sku and the in-review version strings copy
/// OGKey values when an instance is constructed.
/// </summary>
public class RemoteConfig
{
   public int ConfigVersion = 0;

   public bool OGVideoEnable = false;

   public string StageJson = string.Empty;

   #region generic
   public string Sku = OGKey.Sku;
   #endregion

   #region in review
   public string ConfigSource = "local"; // don't remove it. This is for native to set whether the source come from local or remote. Default local
   public string CurrentInReviewIOSAppVersion = OGKey.IOSAppVersion; // Do NOT remove
   public bool IOSInReview = true; // IOS InReview old version before paramters provided back
   public bool AndroidInReview = true; // Android InReview old version before paramters provided back
   /// <summary>
   /// The version is wrapped in braces. With the current constants, the Android list is "{1.1}".
   /// </summary>
   public string InReviewAppVersionsIOS = "{" + OGKey.IOSAppVersion + "}";
   public string InReviewAppVersionsAndroid = "{" + OGKey.AndroidAppVersion + "}";

   public bool InReview
   {
      // Only the Android fields are consulted. With the defaults this is true on two counts: the
      // list holds the current Android version, and AndroidInReview starts true. Either one alone
      // keeps it true.
      get { return InReviewAppVersionsAndroid.Contains(OGKey.AndroidAppVersion) || AndroidInReview; }
   }
   #endregion

   #region remote config
   public int OGRemoteConfigRefreshRateInHours = 4; // default
   #endregion

   #region cross sell
   public int OGCrossSellDownloadConfigOnlyAfterXHours = 4; // same as what game config done
   #endregion

   #region rate us
   public int OGRateUsMaxNumOfFeedbackPrompt = 1; // total number of times to display prompt for feedback
   public int OGRateUsIncentCoins = 20; // coins to give out if incent mode
   #endregion

   #region facebook
   public int OGFacebookRequestMeGapInHours = 4; // time gap to re-send request to get lastest social info
   #endregion

   #region upgarde
   public string OGUpgradeIOSLatestAppVersion = "1.0"; // Latest version string at any time, no limit to means InReview or CompulsoryUpgrade
   public string OGUpgradeAndroidLatestAppVersion = "1.0"; // same as above
   /// <summary>
   /// An empty "{}" lists no versions.
   /// </summary>
   public string OGUpgradeIOSCompulsoryUpgradeAppVersion = "{}"; // add app version in between '{}' like this "{1.0}", eg: if user app version = 1.0 then show native compulsory
   public string OGUpgradeAndroidCompulsoryUpgradeAppVersion = "{}"; // same as above
   #endregion

   #region video
   public float OGVideoProbability = 1.0f;
   public float OGVideoCacheSizeInMbyte = 50f;
   #endregion

   #region game analytics
   public bool OGAnalyticsServerEnable = true; // FALSE = this app analytic NOT allow
   public string OGAnalyticsServerAndroidDisabledVersion = "{}"; // add app version in between '{}' like this "{1.0}". Above this version no analytic will be record
   public string OGAnalyticsServerIOSDisableVersion = "{}"; // add app version in between '{}' like this "{1.0}". Above this version no analytic will be record
   #endregion
}
