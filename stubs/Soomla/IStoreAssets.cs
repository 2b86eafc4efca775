// Stand-in for Soomla's IStoreAssets: what the game hands the store at initialisation.
namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }
}
