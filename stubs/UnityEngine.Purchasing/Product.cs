// Stand-in for Unity IAP (UnityEngine.Purchasing): the store's product, its unified receipt and
// the reasons a purchase fails, as IAPManager, IAPAttribution and AnalyticsInterface read them.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
        public string localizedTitle;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public string receipt;
        public string transactionID;
    }

    /// <summary>
    /// The receipt JSON of a purchase: the store, the transaction and the store's own payload.
    /// </summary>
    public class UnifiedReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }
}
