// Stand-in for Soomla's SoomlaEntity<T>: an entity's id.
namespace Soomla
{
    public abstract class SoomlaEntity<T>
    {
        public string ID;

        protected SoomlaEntity(string name, string description, string id) {
            ID = id;
        }
    }
}
