/*
 * Holds client-side commerce state: one wallet per configured currency, plus the last product and
 * offer details received. Both are kept in _spitfire.Persistence. Server calls go through
 * CommerceRequests and return RSG promises, and their results are stored before OnProductsReceived
 * or OnWalletUpdated is raised. InitializeOnLogin fetches products and all balances, and
 * VerifyPurchase refreshes balances after a purchase is verified. The constructor gives each
 * currency with no stored wallet one holding the configured default amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorroVel;
using RSG;

namespace SpitfireApi
{
    public class CommerceMethods
    {
        private const string Tag = "Commerce";
        private const string PersistenceCommerceDetails = "commerce_details";
        private const string PersistenceCommerceWallet = "commerce_wallet";

        public event Action<CommerceDetails> OnProductsReceived;
        public event Action<SpitfireConfig.CurrencyId, CommerceWallet> OnWalletUpdated;

        private readonly Spitfire _spitfire;
        private readonly CommerceRequests _commerceRequests;
        private readonly List<SpitfireConfig.Currency> _currencies;

        public CommerceMethods(Spitfire spitfire, CommerceRequests commerceRequests, List<SpitfireConfig.Currency> currencies)
        {
            _spitfire = spitfire;
            _commerceRequests = commerceRequests;
            _currencies = currencies;
            // A stored wallet is kept as it is; only missing wallets get DefaultAmount.
            // OnWalletUpdated has no subscribers yet, because none can attach before the
            // constructor returns.
            foreach (SpitfireConfig.Currency config in currencies)
            {
                CommerceWallet wallet = GetWallet(config.Id);
                if(wallet != null) { continue; }
                wallet = new CommerceWallet();
                wallet.amount = config.DefaultAmount;
                SetWallet(config.Id, wallet);
            }
        }

        public CommerceWallet GetWallet(SpitfireConfig.CurrencyId currencyId)
        {
            string key = GetWalletKey(currencyId);
            return _spitfire.Persistence.Get<CommerceWallet>(key);
        }

        /// <summary>
        /// Every wallet write goes through here, so any change, whether from the server or from
        /// seeding, raises OnWalletUpdated after the value is stored.
        /// </summary>
        public void SetWallet(SpitfireConfig.CurrencyId currencyId, CommerceWallet wallet)
        {
            Utils.Log(Tag, "Setting wallet " + (int) currencyId + " with amount " + wallet.amount);
            string key = GetWalletKey(currencyId);
            _spitfire.Persistence.Put(key, wallet);
            TriggerOnWalletUpdated(currencyId, wallet);
        }

        /// <summary>
        /// Keys look like "commerce_wallet_2" for a currency whose enum value is 2.
        /// </summary>
        private string GetWalletKey(SpitfireConfig.CurrencyId currencyId)
        {
            return string.Format("{0}_{1}", PersistenceCommerceWallet, (int) currencyId);
        }

        public void InitializeOnLogin(SessionUser user, LoginType loginType)
        {
            GetProducts();
            GetBalances();
        }

        /// <summary>
        /// The details are stored before OnProductsReceived fires, so handlers that read Products
        /// or call the offer checks see the new data.
        /// </summary>
        public IPromise<CommerceDetails> GetProducts()
        {
            return _commerceRequests.GetProducts()
                .Then(commerceDetails => CommerceDetails = commerceDetails)
                .Then(commerceDetails => TriggerOnProductsReceived(commerceDetails));
        }

        public IPromise<CommerceProduct> VerifyPurchase(CommerceProduct product, string receipt,
            string receiptTransactionId, int price, string purchaseCurrency, int level,
            SpitfireConfig.CurrencyId currencyId)
        {
            // The Iap purchase type is sent as its integer value written as text.
            string purchaseType = ((int) CommerceConfig.PurchaseType.Iap).ToString();
            string campaignKey = TryGetCampaignKey(product);
            // Once verification succeeds, all balances are fetched again, and the promise resolves
            // with the product that was passed in rather than with the wallets.
            return _commerceRequests.VerifyPurchase(product, receipt, receiptTransactionId, price, purchaseCurrency, level, purchaseType, campaignKey).Then(wallet => GetBalances()).Then(wallet => product);
        }

        public IPromise PurchaseProduct(CommerceProduct product, string currency)
        {
            return _commerceRequests.PurchaseProduct(product, currency);
        }

        /// <summary>
        /// A currency missing from the configuration is rejected without sending a request. A
        /// configured currency sends its locally stored amount, cast to int, which depends on the
        /// wallet the constructor seeded.
        /// </summary>
        public IPromise<CommerceWallet> GetBalance(SpitfireConfig.CurrencyId currencyId)
        {
            return _currencies.Any(currency => currency.Id == currencyId)
                ? GetBalance(currencyId, (int) GetWallet(currencyId).amount)
                : Promise<CommerceWallet>.Rejected(new Exception("[Commerce] No wallet for currencyId " + (int) currencyId));
        }

        /// <summary>
        /// The wallet the server returns replaces the local one through SetWallet.
        /// </summary>
        private IPromise<CommerceWallet> GetBalance(SpitfireConfig.CurrencyId currencyId, int amount)
        {
            return _commerceRequests.GetBalance((int) currencyId, amount)
                .Then(wallet => { SetWallet(currencyId, wallet); });
        }

        public IPromise<IEnumerable<CommerceWallet>> GetBalances()
        {
            IEnumerable<IPromise<CommerceWallet>> promises =
                _currencies.Select(configCurrency => GetBalance(configCurrency.Id));

            // RSG's All resolves once every balance request has resolved, and rejects if any one
            // of them rejects.
            return Promise<CommerceWallet>.All(promises);
        }

        public IPromise<ExchangeRate> GetExchangeRate(string purchaseCurrencyCode)
        {
            return _commerceRequests.GetExchangeRate(purchaseCurrencyCode);
        }

        public IPromise<CommerceWallet> SyncWallets(long sourceUserId)
        {
            return _commerceRequests.SyncWallets(sourceUserId);
        }

        /// <summary>
        /// When nothing is stored, a read falls back to the empty CommerceDetails passed as the
        /// default. Each access reads persistence again, which is why HasOfferCampaignForProduct
        /// copies it to a local first.
        /// </summary>
        private CommerceDetails CommerceDetails
        {
            get { return _spitfire.Persistence .Get<CommerceDetails>(PersistenceCommerceDetails, new CommerceDetails()); }
            set { _spitfire.Persistence.Put(PersistenceCommerceDetails, value); }
        }

        public bool HasActiveOffer()
        {
            return CommerceDetails.HasOffers();
        }

        public bool HasTimeLimitedOffer()
        {
            return CommerceDetails.HasTimeLimitedOffer();
        }

        public DateTime? GetFurthestOfferEndDate()
        {
            return CommerceDetails.GetFurthestOfferEndDate();
        }
        
        public bool HasOfferCampaignForProduct(CommerceProduct product)
        {
            CommerceDetails commerceDetails = CommerceDetails;
            bool offerCampaignForProduct = commerceDetails.HasOfferForProduct(product);
            if (offerCampaignForProduct)
            {
                UnityEngine.Debug.Log("Offer end date " + commerceDetails.offers.First().offerEnds);
            }
            return offerCampaignForProduct;
        }
        
        /// <summary>
        /// Checks that an offer exists before looking it up. It returns null both when there is no
        /// offer and when the lookup finds no match.
        /// </summary>
        private string TryGetCampaignKey(CommerceProduct product)
        {
            if (!HasOfferCampaignForProduct(product)) { return null; }
            CommerceProductOffer offerForProduct = CommerceDetails.GetOfferForProduct(product);
            return offerForProduct != null ? offerForProduct.campaignKey : null;
        }

        public List<CommerceProduct> Products { get { return CommerceDetails.products; } }

        /// <summary>
        /// The null check stops a raise with no subscribers from throwing.
        /// </summary>
        private void TriggerOnProductsReceived(CommerceDetails commerceDetails)
        {
            if (OnProductsReceived != null)
            {
                OnProductsReceived(commerceDetails);
            }
        }

        private void TriggerOnWalletUpdated(SpitfireConfig.CurrencyId currencyId, CommerceWallet wallet)
        {
            if (OnWalletUpdated != null)
            {
                OnWalletUpdated(currencyId, wallet);
            }
        }
    }
}
