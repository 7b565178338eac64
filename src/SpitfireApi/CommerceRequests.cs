using TorroVel;
using RSG;

namespace SpitfireApi
{
    /// <summary>
    /// The server calls for products, wallets and purchases. Products are named by their name;
    /// wallets are the logged-in player's.
    /// </summary>
    public class CommerceRequests
    {
        private readonly QueueExecutor _queueExecutor;

        public CommerceRequests(QueueExecutor queueExecutor)
        {
            _queueExecutor = queueExecutor;
        }

        public IPromise<CommerceDetails> GetProducts()
        {
            return _queueExecutor.Send<CommerceDetails>("commerce/products", new { });
        }

        /// <summary>
        /// The server checks the store receipt and credits the product once per transaction id.
        /// </summary>
        public IPromise<CommerceWallet> VerifyPurchase(CommerceProduct product, string receipt, string transactionId,
            int price, string currency, int level, string purchaseType, string campaignKey)
        {
            return _queueExecutor.Send<CommerceWallet>("commerce/verifyPurchase", new
            {
                product = product.name,
                receipt = receipt,
                transactionId = transactionId,
                price = price,
                currency = currency,
                level = level,
                purchaseType = purchaseType,
                campaignKey = campaignKey
            });
        }

        /// <summary>
        /// Pays the product's price in the given currency from the wallet and adds its walletAmount.
        /// </summary>
        public IPromise PurchaseProduct(CommerceProduct product, string currency)
        {
            return _queueExecutor.Send("commerce/purchase", new { product = product.name, currency = currency });
        }

        /// <summary>
        /// A wallet the server doesn't have yet starts at the given amount.
        /// </summary>
        public IPromise<CommerceWallet> GetBalance(int currencyId, int amount)
        {
            return _queueExecutor.Send<CommerceWallet>("commerce/balance", new { currency = currencyId, amount = amount });
        }

        public IPromise<ExchangeRate> GetExchangeRate(string currencyCode)
        {
            return _queueExecutor.Send<ExchangeRate>("commerce/exchangeRate", new { currency = currencyCode });
        }

        /// <summary>
        /// Copies the wallets of another player to this one.
        /// </summary>
        public IPromise<CommerceWallet> SyncWallets(long sourceUserId)
        {
            return _queueExecutor.Send<CommerceWallet>("commerce/syncWallets", new { sourceUserId = sourceUserId });
        }
    }
}
