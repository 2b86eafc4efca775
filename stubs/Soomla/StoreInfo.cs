// Stand-in for Soomla's StoreInfo: holds the items registered by SoomlaStore.Initialize.
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreInfo
    {
        private static readonly Dictionary<string, VirtualItem> s_Items = new Dictionary<string, VirtualItem>();

        public static VirtualItem GetItemByItemId(string itemId) {
            VirtualItem item;
            if (itemId == null || !s_Items.TryGetValue(itemId, out item)) throw new VirtualItemNotFoundException("ItemId", itemId);
            return item;
        }

        /// <summary>
        /// Registers no categories, unlike Soomla's StoreInfo, which also keeps the assets'
        /// categories.
        /// </summary>
        internal static void SetStoreAssets(IStoreAssets assets) {
            s_Items.Clear();
            foreach (var item in assets.GetCurrencies()) s_Items[item.ItemId] = item;
            foreach (var item in assets.GetGoods()) s_Items[item.ItemId] = item;
            foreach (var item in assets.GetCurrencyPacks()) s_Items[item.ItemId] = item;
        }
    }
}
