// Stand-in for Soomla's MarketItem: a product id and its price, as the market would show it.
using System.Globalization;

namespace Soomla.Store
{
    public class MarketItem
    {
        public string ProductId;
        public double Price;

        public MarketItem(string productId, double price) {
            ProductId = productId;
            Price = price;
        }

        public string MarketPriceAndCurrency { get { return "$" + Price.ToString("0.00", CultureInfo.InvariantCulture); } }
        public long MarketPriceMicros { get { return (long)System.Math.Round(Price * 1000000); } }
    }
}
