// Stand-in for Soomla's PurchaseWithMarket: billing stand-in; Buy opens the market's purchase
// sheet, which the player leaves unpaid, so it ends cancelled (only SoomlaStore.CompletePurchaseForTest
// makes one pay).
namespace Soomla.Store
{
    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }

        public override void Buy(string payload) { SoomlaStore.OpenPurchaseSheet(AssociatedItem); }
    }
}
