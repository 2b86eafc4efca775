// Stand-in for Soomla's LifetimeVG: a good bought once and kept.
namespace Soomla.Store
{
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }
}
