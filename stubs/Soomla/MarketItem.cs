// Stand-in for Soomla's MarketItem: a product id; the market's own price fields stay empty until
// SoomlaStore.Initialize fills them from the market's price list.
namespace Soomla.Store
{
    public class MarketItem
    {
        public string ProductId;

        public MarketItem(string productId, double price) {
            ProductId = productId;
        }

        public string MarketPriceAndCurrency;
        public long MarketPriceMicros;
    }
}
