// Stand-in for Soomla's VirtualCurrencyPack: named by the store assets only; the game registers none.
namespace Soomla.Store
{
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }
}
