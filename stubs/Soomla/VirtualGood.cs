// Stand-in for Soomla's VirtualGood: the base of the goods the game registers.
namespace Soomla.Store
{
    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }
}
