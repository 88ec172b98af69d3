/*
 * Popup that closes itself whenever NoAds.ShowAds emits false.
 */
using UniRx;

public class ShopPopup : PopupBase
{
    protected void Start()
    {
        SingletonMono<NoAds>.Instance.ShowAds
            .Where(v => !v)
            .Subscribe(_ => { ClosePopup(); });
    }
}
