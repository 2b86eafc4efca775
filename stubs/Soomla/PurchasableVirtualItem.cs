// Stand-in for Soomla's PurchasableVirtualItem: an item bought through its purchase type.
namespace Soomla.Store
{
    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId) {
            PurchaseType = purchaseType;
            PurchaseType.AssociatedItem = this;
        }

        public void Buy(string payload) { PurchaseType.Buy(payload); }
    }
}
