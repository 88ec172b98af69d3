/*
 * Shows or hides a bottom AdMob banner from two flags: the no-ads purchase state and a remote
 * config switch. Start initializes the SDK, reads the config, then combines both reactive flags so
 * the banner is wanted only while both are true. Each change of the combined value either rebuilds
 * the banner at a size fitted to the placeholder height or destroys it. The placeholder and no-ads
 * layout objects are toggled to match.
 */
using UniRx;
using GoogleMobileAds.Api;
using UnityEngine;

public class BannerAd : MonoBehaviour
{
    public RectTransform BannerPlaceholder;
    public RectTransform NoAdsPlaceholder;
    /// <summary>
    /// Remote config switch; it starts true but is overwritten in Start, with false passed as the
    /// lookup fallback.
    /// </summary>
    BoolReactiveProperty _adsEnabled = new BoolReactiveProperty(true);
    private BannerView _bannerView;
    private ReadOnlyReactiveProperty<bool> _showBanner;

    protected void Start()
    {
        string app_id = SingletonMono<RemoteConfigWrapper>.Instance.GetStringValue("id_admob_appid", string.Empty);
        Debug.Log("Admob app id : " + app_id);

        MobileAds.Initialize(app_id);

        MessageBroker.Default.Receive<RemoteConfigUpdated>().Subscribe(_ => UpdateConfig()).AddTo(this);
        // Run once directly so the flag holds the config value before the combined property below
        // first emits.
        UpdateConfig();

        // CombineLatest emits again whenever either flag changes, so a no-ads purchase or a config
        // update immediately removes or requests the banner.
        _showBanner = SingletonMono<NoAds>.Instance.ShowAds.CombineLatest(_adsEnabled, (a, b) => a && b).ToReadOnlyReactiveProperty<bool>();
        _showBanner.Subscribe(UpdateBanner);
    }

    void UpdateBanner(bool isEnabled)
    {
        if (isEnabled)
        {
            RequestBanner();
        }
        else
        {
            RemoveAds();
        }
    }

    void UpdateConfig()
    {
        _adsEnabled.Value = SingletonMono<RemoteConfigWrapper>.Instance.GetBooleanValue("enabled_banner", false);
    }

    void RemoveAds()
    {
        BannerPlaceholder.gameObject.SetActive(false);
        NoAdsPlaceholder.gameObject.SetActive(true);

        if (_bannerView == null)
        {
            return;
        }

        _bannerView.Destroy();
        _bannerView = null;
    }

    void RequestBanner()
    {
        BannerPlaceholder.gameObject.SetActive(true);
        NoAdsPlaceholder.gameObject.SetActive(false);

        // The old view is destroyed first so a repeated request does not leave the previous banner
        // loaded.
        if (_bannerView != null)
        {
            _bannerView.Destroy();
        }

        AdSize size = ScaleByReferenceBanner(AdSize.Banner, BannerPlaceholder.rect.height);
        string unitId = SingletonMono<RemoteConfigWrapper>.Instance.GetStringValue("id_admob_bannerid", string.Empty);
        Debug.Log("Admob ad unit id : " + unitId);

        _bannerView = new BannerView(unitId, size, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder()
        .AddTestDevice("TEST_DEVICE_ID")
        .Build();

        _bannerView.LoadAd(request);
    }

    AdSize PixelToAdSize(float width, float height)
    {
        // Converts pixels to density-independent points at 160 dpi per point; at 320 dpi one pixel
        // is half a point.
        float dp_per_px = 160f / Screen.dpi;

        int adWidth = Mathf.FloorToInt(dp_per_px * width);
        int adHeight = Mathf.FloorToInt(dp_per_px * height);

        adHeight = Mathf.Min(adHeight, Screen.height);
        adWidth = Mathf.Min(adWidth, Screen.width);

        return new AdSize(adWidth, adHeight);
    }

    AdSize ScaleByReferenceBanner(AdSize refBanner, float maxHeight)
    {
        // Width always spans the full screen in points and height follows the reference ratio,
        // capped by the placeholder. Example with the 320x50 banner (ratio 6.4), a 1080 px screen
        // at 480 dpi and a 120 px placeholder: height is 168 px, giving 360 by 56 points, then
        // capped to 40.
        float aspect_ratio = (float)refBanner.Width / refBanner.Height;
        float dp_per_px = 160f / Screen.dpi;

        // Calculate maximum height
        int maxAdHeight = Mathf.FloorToInt(dp_per_px * maxHeight);

        int adWidth = Screen.width;
        int adHeight = Mathf.FloorToInt(adWidth * (1f / aspect_ratio));

        // Limit maximum bounds
        adWidth = Mathf.FloorToInt(dp_per_px * adWidth);
        adHeight = Mathf.FloorToInt(dp_per_px * adHeight);
        adHeight = Mathf.Min(adHeight, maxAdHeight);

        Debug.Log("banner size w " + adWidth + " | " + adHeight);
        return new AdSize(adWidth, adHeight);
    }
}
