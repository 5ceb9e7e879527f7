using System.Collections.Generic;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api.Mediation
{
    /// <summary>
    /// Converts the mediation configuration provided by an AdMob or Ad Manager account into
    /// platform-specific code. It applies the mapped values to the appropriate
    /// Google Mobile Ads SDK class in an effort to simplify setup.
    /// </summary>    
    public abstract class MediationExtras
    {
        /// <summary>
        /// Container for platform-specific mediation network extras.
        /// </summary>
        public Dictionary<string, string> Extras { get; protected set; }

        /// <summary>
        /// Gets full name of the android MediationExtrasBuilder subclass.
        /// </summary>
        public abstract string AndroidMediationExtraBuilderClassName { get; }

        /// <summary>
        /// Gets full name of the iOS MediationExtrasBuilder subclass.
        /// </summary>
        public abstract string IOSMediationExtraBuilderClassName { get; }
    }
}
