using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Custom native click event args.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// The custom native ad that the click event refers to.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
