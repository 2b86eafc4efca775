// Stand-in for Soomla's VirtualItem: an item of the store, known by its item id.
namespace Soomla.Store
{
    public abstract class VirtualItem : SoomlaEntity<VirtualItem>
    {
        protected VirtualItem(string name, string description, string itemId) : base(name, description, itemId) { }

        public string ItemId { get { return ID; } }
    }
}
