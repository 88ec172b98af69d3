using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// AdFailedToLoad event args.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Error text describing why the ad failed to load, passed to handlers.
        /// </summary>
        public string Message { get; set; }
    }
}
