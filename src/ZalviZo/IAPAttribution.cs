/*
 * Tracks store purchases from start until they are verified or fail, and reports verified ones to
 * Adjust. OnPurchase queues the product with its receipt. OnVerifiedPurchase finds queued entries
 * by receipt, reports them and removes them. The two OnFailedPurchase overloads drop entries
 * matched by receipt or by product. The list is created in Start, so every handler needs Start to
 * have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace ZalviZo {
  public class IAPAttribution : Singleton<IAPAttribution> {
    [SerializeField] [AdjustEventReference] private string m_onFirstPurchaseReference;
    [SerializeField] [AdjustEventReference] private string m_onPurchaseReference;
    /// <summary>
    /// Holds in-progress purchases in call order; duplicates are allowed and each is handled
    /// separately.
    /// </summary>
    List<IAPDescription> m_inProgressIAPs;

    private struct IAPDescription
    {
      public Product product;
      public string receiptData;
    };
    
    void Start()
    {
      m_inProgressIAPs = new List<IAPDescription>();
    }
    

    public void OnPurchase(Product product, string receipt)
    {
      if (product != null)
        Debug.Log("[IAPAttribution] OnPurchase " + product.metadata.localizedTitle);
      // An entry with a null receipt never matches in OnVerifiedPurchase or in
      // OnFailedPurchase(string).
      IAPDescription iap = new IAPDescription();
      iap.product = product;
      iap.receiptData = receipt;
      m_inProgressIAPs.Add(iap);
    }

    public void OnVerifiedPurchase(Product product, string receiptInfo)
    {
      IAPDescription iap = new IAPDescription();
      for (int i = 0; i < m_inProgressIAPs.Count; ++i)
      {
        iap = m_inProgressIAPs[i];
        if (iap.receiptData != null)
        {
          // Matching is exact string equality with the passed receipt, and every matching entry is
          // reported and removed, not only the first.
          if (iap.receiptData == receiptInfo)
          {
            //Report Purchase
            Debug.Log("[IAPAttribution] OnVerifiedPurchase - verified purchase " + product.metadata.localizedTitle);
            ReportVerifiedPurchase(iap);
            // Removing at i and stepping i back keeps the loop on the next entry: removing index 2
            // sets i to 1, and ++i returns it to 2, which now holds the former index 3.
            m_inProgressIAPs.RemoveAt(i--);
          }
          else
          {
            Debug.Log("[IAPAttribution] OnVerifiedPurchase - receipt doesn't match in-progress purchase");
          }
        }
        else
        {
          Debug.Log("[IAPAttribution] OnVerifiedPurchase - in-progress purchase has null receiptInfo");
        }
      }
    }

    void ReportVerifiedPurchase(IAPDescription iap)
    {
      if (iap.product == null || iap.receiptData == null)
        return;
      
      //Is this the first purchase?
      AttributionEvent onFirstPurchase = AttributionManager.Instance.EventForName(m_onFirstPurchaseReference);
      // The first-purchase event goes through PostUniqueEvent, so it reaches Adjust only once per
      // device even though this runs for every verified purchase.
      if (onFirstPurchase != null)
      {
        AttributionManager.Instance.PostUniqueEvent(onFirstPurchase);
      }

      //Track in/real-time
      AttributionEvent onPurchase = AttributionManager.Instance.EventForName(m_onPurchaseReference);
      if (onPurchase != null)
      {
        com.adjust.sdk.AdjustEvent adjustEvent = onPurchase.GetEvent();
        // Revenue is the store's localized price converted from decimal to double, paired with its
        // ISO currency code.
        adjustEvent.setRevenue((double)iap.product.metadata.localizedPrice, iap.product.metadata.isoCurrencyCode);

        //Check if receipt exists
        if (iap.receiptData != null)
        {
          adjustEvent.setTransactionId(iap.product.transactionID);
          adjustEvent.setReceipt(iap.receiptData, iap.product.transactionID);
        }
			
        Debug.Log("[IAPAttribution] Track verified purchase " + iap.product.metadata.localizedTitle + " in Adjust");
        com.adjust.sdk.Adjust.trackEvent(adjustEvent);
      }
      else
      {
        Debug.Log("[IAPAttribution] Attribution event not found " + m_onPurchaseReference);
      }  
    }

    public void OnFailedPurchase(string receiptInfo)
    {
      IAPDescription iap = new IAPDescription();
      for (int i = 0; i < m_inProgressIAPs.Count; ++i)
      {
        iap = m_inProgressIAPs[i];
        if (iap.receiptData != null && iap.receiptData == receiptInfo)
        {
          if (iap.product != null)
            Debug.Log("[IAPAttribution] Failed purchase " + iap.product.metadata.localizedTitle);
          m_inProgressIAPs.RemoveAt(i--);
        }
      }
    }
		
    public void OnFailedPurchase(Product p)
    {
      IAPDescription iap = new IAPDescription();
      for (int i = 0; i < m_inProgressIAPs.Count; ++i)
      {
        iap = m_inProgressIAPs[i];
        // Matches by Product.Equals, so every queued entry equal to p is dropped.
        if (iap.product != null && iap.product.Equals(p))
        {
          Debug.Log("[IAPAttribution] Failed purchase " + iap.product.metadata.localizedTitle);
          m_inProgressIAPs.RemoveAt(i--);
        }
      }
    }
  }
}
