// Stand-in for Unity IAP (UnityEngine.Purchasing): the store a purchase goes to. Its products come
// from the codeless catalogue Resources/IAPProductCatalog.json. It answers unpaid unless a test has
// called SetPays(true); a paid purchase gets a Google Play style unified receipt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        private class Catalog
        {
            public List<CatalogProduct> products;
        }

        private class CatalogProduct
        {
            public string id;
            public string title;
            public decimal price;
            public string currency;
        }

        private static bool s_pays;

        /// <summary>
        /// Only a test calls this: whether the store takes the payment.
        /// </summary>
        public static void SetPays(bool pays)
        {
            s_pays = pays;
        }

        public static void Purchase(string productId, Action<Product> onComplete, Action<Product, PurchaseFailureReason> onFailed)
        {
            TextAsset catalogFile = Resources.Load<TextAsset>("IAPProductCatalog");
            // A product id missing from the catalogue throws here, where Unity IAP reports a
            // failed purchase through the failure callback instead.
            CatalogProduct entry = JsonConvert.DeserializeObject<Catalog>(catalogFile.text).products.First(p => p.id == productId);
            Product product = new Product
            {
                definition = new ProductDefinition { id = entry.id },
                metadata = new ProductMetadata { localizedPrice = entry.price, isoCurrencyCode = entry.currency, localizedTitle = entry.title }
            };
            if (!s_pays)
            {
                EngineHost.RecordActivity("store: " + productId + " answered unpaid");
                onFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string transactionId = Guid.NewGuid().ToString();
            string json = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "orderId", transactionId },
                { "productId", productId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }
            });
            // The signature is a base64 SHA-256 hash of the json, not the RSA signature Google
            // Play puts on a real receipt, so it will not verify against a store's public key.
            string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
            string payload = JsonConvert.SerializeObject(new Dictionary<string, string> { { "json", json }, { "signature", signature } });
            product.transactionID = transactionId;
            product.receipt = JsonConvert.SerializeObject(new UnifiedReceipt { Store = "GooglePlay", TransactionID = transactionId, Payload = payload });
            EngineHost.RecordActivity("store: " + productId + " paid, transaction " + transactionId);
            onComplete(product);
        }
    }
}
