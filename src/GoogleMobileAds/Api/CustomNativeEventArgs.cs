/*
 * Event arguments carrying one CustomNativeTemplateAd through a settable nativeAd property.
 */
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{    
    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeTemplateAd nativeAd
        {
            get;
            set;
        }
    }
}
