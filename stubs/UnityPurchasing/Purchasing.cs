// Stand-in for Unity IAP (UnityEngine.Purchasing) and its codeless IAPButton: not Unity IAP, a plain
// stand-in. The store answers unpaid: every purchase is declined unless a test has called
// StoreStandIn.PayNextPurchase().
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        Unknown
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition { id = id };
        }

        public ProductDefinition definition { get; }
    }

    public static class StoreStandIn
    {
        private static bool _payNext;

        /// <summary>For tests only: the next purchase is paid.</summary>
        public static void PayNextPurchase() => _payNext = true;

        internal static bool Pay(string productId)
        {
            bool paid = _payNext;
            _payNext = false;
            Debug.Log("store: " + productId + (paid ? " paid" : " declined"));
            return paid;
        }
    }

    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent<Product> onPurchaseComplete = new();
        public UnityEvent<Product, PurchaseFailureReason> onPurchaseFailed = new();

        protected void Start() => GetComponent<Button>()?.onClick.AddListener(Purchase);

        private void Purchase()
        {
            var product = new Product(productId);
            if (StoreStandIn.Pay(productId))
                onPurchaseComplete.Invoke(product);
            else
                onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
