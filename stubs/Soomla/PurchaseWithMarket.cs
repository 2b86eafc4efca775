// Stand-in for Soomla's PurchaseWithMarket: billing stand-in; a market purchase is never paid
// here, so Buy ends it cancelled (only SoomlaStore.CompletePurchaseForTest makes one pay).
namespace Soomla.Store
{
    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }

        public override void Buy(string payload) { StoreEvents.RaiseMarketPurchaseCancelled(AssociatedItem); }
    }
}
