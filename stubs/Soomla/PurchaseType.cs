// Stand-in for Soomla's PurchaseType: how an item is paid for.
namespace Soomla.Store
{
    public abstract class PurchaseType
    {
        internal PurchasableVirtualItem AssociatedItem;

        public abstract void Buy(string payload);
    }
}
