// Stand-in for Soomla's SoomlaStore (the build with receipt validation): billing stand-in. It
// registers the game's goods with the prices of the market's list; a purchase keeps the market's
// sheet open a moment and ends cancelled, a restore finds nothing; only the test-facing call
// CompletePurchaseForTest pays.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        public static event Action<long> OnPurchaseEncrypted;
        public static event Action<long> OnPurchaseValidated;
        public static event Action OnPurchaseValidateFailed;

        /// <summary>The market's prices (US dollars) by product id, as the host gives them; a
        /// product not listed gets no market price.</summary>
        internal static readonly Dictionary<string, double> s_MarketPrices = new Dictionary<string, double>();

        // Seconds of unscaled time the purchase sheet stays open before the player leaves it.
        private const float SheetSeconds = 1f;

        private static PurchasableVirtualItem s_SheetItem;
        private static float s_SheetOpened;

        public static bool Initialize(IStoreAssets storeAssets, string deviceId) {
            StoreInfo.SetStoreAssets(storeAssets);
            // The market's details of each product, as the store's inventory refresh brings them.
            foreach (var good in storeAssets.GetGoods()) {
                var market = good.PurchaseType as PurchaseWithMarket;
                double price;
                if (market == null || !s_MarketPrices.TryGetValue(market.MarketItem.ProductId, out price)) continue;
                market.MarketItem.MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
                market.MarketItem.MarketPriceMicros = (long)Math.Round(price * 1000000);
            }
            s_SheetItem = null;
            new GameObject("StoreEvents").AddComponent<MarketSheet>();
            return true;
        }

        public static void RestoreTransactions() {
            StoreEvents.RaiseRestoreTransactionsStarted();
            StoreEvents.RaiseRestoreTransactionsFinished(true);
        }

        /// <summary>Pays for the item: the open purchase sheet of that item, or a market purchase of its own.</summary>
        public static void CompletePurchaseForTest(string itemId) {
            var item = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
            if (s_SheetItem == item) s_SheetItem = null;
            StoreEvents.RaiseMarketPurchase(item, "", new Dictionary<string, string>());
        }

        internal static void OpenPurchaseSheet(PurchasableVirtualItem item) {
            s_SheetItem = item;
            s_SheetOpened = Time.unscaledTime;
        }

        // The market's purchase sheet: answers on a later frame, as the market's messages come.
        private class MarketSheet : MonoBehaviour
        {
            private void Update() {
                if (s_SheetItem == null || Time.unscaledTime - s_SheetOpened < SheetSeconds) return;
                var item = s_SheetItem;
                s_SheetItem = null;
                StoreEvents.RaiseMarketPurchaseCancelled(item);
            }
        }
    }
}
