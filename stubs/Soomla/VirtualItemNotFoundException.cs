// Stand-in for Soomla's VirtualItemNotFoundException: thrown for an item id the store does not hold.
using System;

namespace Soomla.Store
{
    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string lookupBy, string lookupVal)
            : base("Virtual item was not found when searching with " + lookupBy + "=" + lookupVal) { }
    }
}
