// Stand-in for Unity IAP (UnityEngine.Purchasing): the codeless IAP button. A click on the Button
// on its GameObject asks the store for productId and raises onPurchaseComplete or onPurchaseFailed.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(PurchaseProduct);
        }

        private void PurchaseProduct()
        {
            StoreStandIn.Purchase(productId, onPurchaseComplete.Invoke, onPurchaseFailed.Invoke);
        }
    }
}
