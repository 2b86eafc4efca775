// Stand-in for Soomla's VirtualCategory: named by the store assets only; the game registers none.
namespace Soomla.Store
{
    public class VirtualCategory
    {
    }
}
