// Stand-in for Soomla's SoomlaEntity<T>: an entity's id, name and description.
namespace Soomla
{
    public abstract class SoomlaEntity<T>
    {
        public string ID;
        public string Name;
        public string Description;

        protected SoomlaEntity(string name, string description, string id) {
            Name = name;
            Description = description;
            ID = id;
        }
    }
}
