// Stand-in for Soomla's SingleUseVG: a good that can be bought again and again.
namespace Soomla.Store
{
    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }
}
