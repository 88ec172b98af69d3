/*
 * Singleton holding whether ads should show, restored from a stored flag on Awake. A successful
 * purchase of the "ads.remove" product sets ShowAds false and stores the flag, so subscribers such
 * as the banner react at once and later launches start without ads; other products are ignored.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UniRx;

public class NoAds : SingletonMono<NoAds>
{
    public BoolReactiveProperty ShowAds = new BoolReactiveProperty(true);

    protected override void Awake()
    {
        base.Awake();
        int no_ads_purchase = PlayerPrefs.GetInt("meta_no_ads", 0);
        ShowAds.Value = no_ads_purchase == 0;
    }

    public void OnPurchase(Product product)
    {
        if (product.definition.id != "ads.remove")
        {
            return;
        }

        ShowAds.Value = false;
        PlayerPrefs.SetInt("meta_no_ads", 1);
        PlayerPrefs.Save();
        Debug.Log("purchase success " + product.definition.id);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (product.definition.id != "ads.remove")
        {
            return;
        }

        Debug.Log("purchase failed " + product.definition.id + " " + failureReason);
    }
}
