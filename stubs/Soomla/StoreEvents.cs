// Stand-in for Soomla's StoreEvents: the store's events, raised by the billing stand-in.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        /// <summary>
        /// Nothing in this stub can raise this event or OnUnexpectedStoreError, whereas Soomla
        /// raises them for deferred purchases and store errors.
        /// </summary>
        public static event Action<PurchasableVirtualItem, string> OnMarketPurchaseDeferred;
        public static event Action<int> OnUnexpectedStoreError;
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;

        internal static void RaiseMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra) {
            if (OnMarketPurchase != null) OnMarketPurchase(item, payload, extra);
        }

        internal static void RaiseMarketPurchaseCancelled(PurchasableVirtualItem item) {
            if (OnMarketPurchaseCancelled != null) OnMarketPurchaseCancelled(item);
        }

        internal static void RaiseRestoreTransactionsStarted() {
            if (OnRestoreTransactionsStarted != null) OnRestoreTransactionsStarted();
        }

        internal static void RaiseRestoreTransactionsFinished(bool success) {
            if (OnRestoreTransactionsFinished != null) OnRestoreTransactionsFinished(success);
        }
    }
}
