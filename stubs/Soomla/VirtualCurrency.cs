// Stand-in for Soomla's VirtualCurrency: named by the store assets only; the game registers none.
namespace Soomla.Store
{
    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }
}
