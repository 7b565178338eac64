/*
 * Links the game to a commerce backend and the app store. It tracks the hint, level-complete,
 * word-complete and coin-pack products, spends or grants coins for them, and verifies real-money
 * purchases. Awake builds baseline products so prices and rewards exist before the backend sends
 * its list; HandleProducts then replaces them by name prefix. The store callbacks turn each
 * receipt into a base64 verification string, which is passed to attribution, the backend and
 * analytics. Each coin wallet update from the backend is pushed to CoinManager.
 */
using TorroVel;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Text;
using Newtonsoft.Json;
using ZalviZo;
using SpitfireApi;
using com.adjust.sdk;

/// <summary>
/// Mirrors the inner receipt payload, which holds the signed purchase JSON and its signature, as
/// read by Newtonsoft.Json from the receipt's Payload string.
/// </summary>
[System.Serializable]
public class ReceiptPayload
{
    public string json;
    public string signature;
}

public class IAPManager : Singleton<IAPManager>
{
    private CommerceMethods m_commerceMethods;
    private IList<CommerceProduct> m_allProducts = new List<CommerceProduct>();
    private IList<CommerceProduct> m_coinPacks = new List<CommerceProduct>();
    /// <summary>
    /// HandleProducts sorts products by these name prefixes, checking them in this order.
    /// </summary>
    private const string CoinPackPrefix = "coin_pack";
    private const string HintProductPrefix = "hint_product";
    private const string LevelCompleteProductPrefix = "level_complete";
    private const string WordCompleteProductPrefix = "word_complete";
    private CommerceProduct m_hintProduct;
    private CommerceProduct m_levelCompleteProduct;
    private CommerceProduct m_wordCompleteProduct;
    /// <summary>
    /// Last known coin wallet; the hint, word and level purchases do nothing while it is null.
    /// </summary>
    private CommerceWallet m_coinWallet;

    public CommerceProduct LevelCompleteProduct
    {
        get
        {
            return m_levelCompleteProduct;
        }
    }

    public IList<CommerceProduct> CoinPacks
    {
        get
        {
            return m_coinPacks;
        }
    }

    // Use this when a product isn't available
    private void CreateBaselineProducts()
    {
        // Hint
        m_hintProduct = new CommerceProduct();
        // The hint stores its cost in prices[0], which PurchaseHint reads, while the two
        // completion products below store their reward in walletAmount.
        m_hintProduct.prices = new List<CommercePrice>();
        CommercePrice hintPrice = new CommercePrice
        {
            currency = 1,
            amount = 10
        };
        m_hintProduct.prices.Add(hintPrice);

        // Level Complete baseline product
        m_levelCompleteProduct = new CommerceProduct();
        CommercePrice levelCompletePrice = new CommercePrice
        {
            currency = 1,
            amount = 5
        };

        m_levelCompleteProduct.walletAmount = levelCompletePrice;

        // Word complete product
        m_wordCompleteProduct = new CommerceProduct();
        CommercePrice wordCompletePrice = new CommercePrice
        {
            currency = 1,
            amount = 1
        };

        m_wordCompleteProduct.walletAmount = wordCompletePrice;
    }

    private void Awake()
    {
        // Baselines are built first, so a backend list that lacks a hint or completion product
        // leaves the fallback in place.
        CreateBaselineProducts();
        m_commerceMethods = Spitfire.Instance.Commerce;
        m_commerceMethods.OnProductsReceived += HandleProducts;
        m_commerceMethods.OnWalletUpdated += HandleWalletUpdate;

        // Seeds the wallet now; HandleWalletUpdate replaces it on later changes.
        m_coinWallet = m_commerceMethods.GetWallet(SpitfireConfig.CurrencyId.Coin);
    }

    private void HandleProducts(CommerceDetails commerceDetails)
    {
        if (commerceDetails != null)
        {
            // Coin packs are rebuilt from scratch for each list, while the hint and completion
            // products are overwritten only when a matching product is present.
            m_allProducts.Clear();
            CoinPacks.Clear();
            if (commerceDetails.products != null)
            {
                for (int i = 0; i < commerceDetails.products.Count; i++)
                {
                    CommerceProduct product = commerceDetails.products[i];
                    if (product != null)
                    {
                        m_allProducts.Add(product);
                        string productName = product.name;
                        // A product whose name matches no prefix stays in m_allProducts but fills
                        // no specific slot.
                        if (productName.StartsWith(CoinPackPrefix))
                        {
                            CoinPacks.Add(product);
                        }
                        else if (productName.StartsWith(HintProductPrefix))
                        {
                            m_hintProduct = product;
                        }
                        else if (productName.StartsWith(LevelCompleteProductPrefix))
                        {
                            m_levelCompleteProduct = product;
                        }
                        else if (productName.StartsWith(WordCompleteProductPrefix))
                        {
                            m_wordCompleteProduct = product;
                        }
                    }
                }
            }
        }
    }

    private void HandleWalletUpdate(SpitfireConfig.CurrencyId currencyType, CommerceWallet wallet)
    {
        if (currencyType == SpitfireConfig.CurrencyId.Coin && wallet != null)
        {
            m_coinWallet = wallet;
            CoinManager.Instance.UpdateCoinBalance((int)m_coinWallet.amount);
        }
    }

    public bool PurchaseHint()
    {
        // Example: with 25 coins and a hint price of 10, the purchase is sent, the local balance
        // drops by 10 and true is returned; with 5 coins nothing happens and false is returned.
        if (m_hintProduct != null && m_coinWallet != null && m_coinWallet.amount >= m_hintProduct.prices[0].amount)
        {
            m_commerceMethods.PurchaseProduct(m_hintProduct, "1");
            CoinManager.Instance.SpendCoins((int)m_hintProduct.prices[0].amount);
            return true;
        }
        return false;
    }

    public bool PurchaseWordComplete()
    {
        // No balance check here: these products grant coins, so walletAmount is added to the local
        // balance.
        if (m_wordCompleteProduct != null && m_coinWallet != null)
        {
            m_commerceMethods.PurchaseProduct(m_wordCompleteProduct, "1");
            CoinManager.Instance.AddCoins((int)m_wordCompleteProduct.walletAmount.amount);
            return true;
        }
        return false;
    }

    public bool PurchaseLevelComplete()
    {
        if (LevelCompleteProduct != null && m_coinWallet != null)
        {
            m_commerceMethods.PurchaseProduct(LevelCompleteProduct, "1");
            CoinManager.Instance.AddCoins((int)LevelCompleteProduct.walletAmount.amount);
            return true;
        }
        return false;
    }

    public bool PurchaseProduct(CommerceProduct product, Product p)
    {
        if (product != null)
        {
            // The store receipt is JSON whose Payload string is itself JSON holding the signed
            // data and signature, so it is parsed twice.
            UnifiedReceipt unifiedReceipt = JsonConvert.DeserializeObject<UnifiedReceipt>(p.receipt);
            string payload = unifiedReceipt.Payload;
            ReceiptPayload receiptPayload = JsonConvert.DeserializeObject<ReceiptPayload>(payload);
            string verifiedReceipt = GetVerificationString(receiptPayload.json, receiptPayload.signature);

            Singleton<IAPAttribution>.Instance.OnPurchase(p, verifiedReceipt);

            // The balance is captured before verification so that HandleProductPurchased can tell
            // whether a wallet update has already credited the coins.
            int balance = CoinManager.Instance.CoinBalance;
            m_commerceMethods.VerifyPurchase(
                product,
                verifiedReceipt,
                p.transactionID,
                (int)p.metadata.localizedPrice,
                p.metadata.isoCurrencyCode,
                Singleton<BoardProgressManager>.Instance.GetLevelNumber(),
                SpitfireConfig.CurrencyId.IAP).Then(
                    (CommerceProduct prod) => {
                        HandleProductPurchased(prod, p, balance, verifiedReceipt);
                    });
            // True only means verification has started; coins are granted later, in the Then
            // callback.
            return true;
        }
        return false;
    }

    private string GetVerificationString(string originalJson, string signature)
    {
        // Puts the signed data and the signature into one JSON object and returns its UTF-8 bytes
        // as base64.
        JSONNode node = new JSONClass();
        node["SKPaymentTransactionReceiptSignedData"] = originalJson;
        node["SKPaymentTransactionReceiptSignature"] = signature;
        byte[] bytes = Encoding.UTF8.GetBytes(node.ToString());
        string encoding = Convert.ToBase64String(bytes);
        return encoding;
    }

    private void HandleProductPurchased(CommerceProduct purchasedProduct, Product p, int previousBalance, string receipt)
    {
        // Example: the captured balance is 100 and the pack is worth 500. If a wallet update has
        // already set 600, nothing is added; if the balance is still 100, 500 is added here, so
        // the coins are credited once.
        if (previousBalance == CoinManager.Instance.CoinBalance)
        {
            CoinManager.Instance.AddCoins((int)purchasedProduct.walletAmount.amount);
        }

        Singleton<IAPAttribution>.Instance.OnVerifiedPurchase(p, receipt);
        AnalyticsInterface.Instance.OnPurchaseSuccess(purchasedProduct, p, receipt);
    }

    public void OnPurchaseComplete(Product p)
    {
        // The store product id is matched against each coin pack's foreignId; with no match,
        // PurchaseProduct receives null and returns false without verifying anything.
        CommerceProduct product = GetCoinPack(p.definition.id);
        PurchaseProduct(product, p);
    }

    public void OnPurchaseFailed(Product p, PurchaseFailureReason reason)
    {
        // When a receipt is present, attribution gets the same encoded string that a success would
        // produce; otherwise it gets the product itself, which may be null.
        if(p != null && p.receipt != null && !string.IsNullOrEmpty(p.receipt))
        {
            UnifiedReceipt unifiedReceipt = JsonConvert.DeserializeObject<UnifiedReceipt>(p.receipt);
            string payload = unifiedReceipt.Payload;
            ReceiptPayload receiptPayload = JsonConvert.DeserializeObject<ReceiptPayload>(payload);
            string failedReceipt = GetVerificationString(receiptPayload.json, receiptPayload.signature);
            Singleton<IAPAttribution>.Instance.OnFailedPurchase(failedReceipt);
        }
        else
        {
            Singleton<IAPAttribution>.Instance.OnFailedPurchase(p);
        }
    }

    public bool DoesCoinPackExist(string productID)
    {
        if (CoinPacks != null && CoinPacks.Count > 0
            && !string.IsNullOrEmpty(productID))
        {
            // Linear search; the first pack whose foreignId equals the id wins.
            for (int i = 0; i < CoinPacks.Count; i++)
            {
                CommerceProduct product = CoinPacks[i];
                if (product != null && product.foreignId == productID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public CommerceProduct GetCoinPack(string productID)
    {
        if (CoinPacks != null && CoinPacks.Count > 0
            && !string.IsNullOrEmpty(productID))
{
            for (int i = 0; i < CoinPacks.Count; i++)
            {
                CommerceProduct product = CoinPacks[i];
                if (product != null && product.foreignId == productID)
                {
                    return product;
                }
            }
        }
        return null;
    }

}
