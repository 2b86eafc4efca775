// Stand-in for Soomla's SoomlaStore (the build with receipt validation): billing stand-in. It
// registers the game's goods; nothing is ever paid or restored, except through the one test-facing
// call CompletePurchaseForTest.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        public static event Action<long> OnPurchaseEncrypted;
        public static event Action<long> OnPurchaseValidated;
        public static event Action OnPurchaseValidateFailed;

        public static bool Initialize(IStoreAssets storeAssets, string deviceId) {
            StoreInfo.SetStoreAssets(storeAssets);
            return true;
        }

        public static void RestoreTransactions() {
            StoreEvents.RaiseRestoreTransactionsStarted();
            StoreEvents.RaiseRestoreTransactionsFinished(true);
        }

        public static void CompletePurchaseForTest(string itemId) {
            var item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
            StoreEvents.RaiseMarketPurchase(item, "", new Dictionary<string, string>());
        }
    }
}
