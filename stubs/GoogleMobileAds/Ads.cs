// Stand-in for the Google Mobile Ads plug-in: not the plug-in, a plain stand-in. Banners print what
// they would show. (AdFailedToLoadEventArgs and CustomNativeEventArgs are in the game's files.)
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("Mobile Ads started for app " + appId);
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new(320, 50);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }

    public class AdRequest
    {
        internal string TestDevices = "";

        public class Builder
        {
            private string _testDevices = "";

            public Builder AddTestDevice(string deviceId)
            {
                _testDevices += " test device " + deviceId;
                return this;
            }

            public AdRequest Build() => new AdRequest { TestDevices = _testDevices };
        }
    }

    public class BannerView
    {
        private readonly string _banner;

        public BannerView(string unitId, AdSize size, AdPosition position)
        {
            _banner = "banner " + unitId + " " + size.Width + "x" + size.Height + " at " + position;
        }

        /// <summary>
        /// This only logs the banner text and any test devices. No ad is requested and no load or
        /// failure event is raised, unlike the plug-in.
        /// </summary>
        public void LoadAd(AdRequest request) => Debug.Log(_banner + request.TestDevices);

        public void Destroy() => Debug.Log(_banner + ": gone");
    }

    public class CustomNativeTemplateAd
    {
    }
}
